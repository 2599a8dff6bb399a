/*
 * Wraps one shared stopwatch: Start resets and restarts it, Stop halts it, and Tick does nothing.
 */
using System.Diagnostics;

namespace FenriZa
{
	public static class DebugHelper
	{
		static Stopwatch Stopwatch = new Stopwatch();

		public static void Start()
		{
			Stopwatch.Reset();
			Stopwatch.Start();
		}

		public static void Tick(string text)
		{
		}

		public static void Stop()
		{
			Stopwatch.Stop();
		}
	}
}
