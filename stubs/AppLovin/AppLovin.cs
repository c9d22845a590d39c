// Stand-in for the AppLovin SDK: initialising it only prints.
using System;

public static class AppLovin
{
	public static void InitializeSdk() { Console.WriteLine("applovin: sdk initialised"); }
}
