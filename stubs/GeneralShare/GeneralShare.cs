// Stand-in for the native share plug-in: prints what would be shared.
using System;

public class GeneralShare
{
	public void shareText(string title, string text) { Console.WriteLine("share: " + title + " " + text); }
}
