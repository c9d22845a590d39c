// Stand-in for the Adbrix analytics plug-in (IgaworksUnityAOS.IgaworksUnityPluginAOS): each event prints.
using System;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static void InitPlugin() { Console.WriteLine("adbrix: init"); }

		public static class Adbrix
		{
			public static void firstTimeExperience(string name) { Console.WriteLine("adbrix: firstTimeExperience " + name); }

			public static void retention(string name) { Console.WriteLine("adbrix: retention " + name); }
		}

		public static class Common
		{
			public static void startSession() { Console.WriteLine("adbrix: startSession"); }

			public static void endSession() { Console.WriteLine("adbrix: endSession"); }
		}
	}
}
