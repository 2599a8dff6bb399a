using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms.Platform.MacOS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenriZa.Tests
{
    /// <summary>
    /// The host stand-in, started once for the run on its own main thread, with the settings file
    /// in a temporary folder.
    /// </summary>
    static class TestHost
    {
        [ModuleInitializer]
        internal static void Start()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("fenriza").FullName);
            var ready = new ManualResetEventSlim();
            new Thread(() =>
            {
                Forms.Init(480, 640);
                ready.Set();
                Forms.Run();
            }) { IsBackground = true }.Start();
            ready.Wait();
        }

        public static T Run<T>(Func<T> function) => Forms.Invoke(function);

        public static void Run(Action action) => Forms.Invoke(() => { action(); return 0; });

        /// <summary>
        /// Polls the condition on the main loop until it holds, for ten seconds at most.
        /// </summary>
        public static void WaitFor(Func<bool> condition, string what)
        {
            for (var end = DateTime.Now.AddSeconds(10); !Run(condition); Thread.Sleep(20))
                Assert.True(DateTime.Now < end, "timed out waiting for " + what);
        }
    }
}
