using System;
using Xamarin.Forms.Platform.MacOS;

namespace FenriZa.Mac
{
	/// <summary>
	/// The macOS head: a window of the configured size showing the application.
	/// </summary>
	static class MainClass
	{
		static void Main(string[] args)
		{
			Forms.Init(Settings.ScreenWidth, Settings.ScreenHeight);
			Forms.LoadApplication(new App());
			Forms.Run(Console.In);
		}
	}
}
