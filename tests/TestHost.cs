using System;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// What the host printed: screens and alerts.
        /// </summary>
        public static readonly StringWriter Output = new StringWriter();

        [ModuleInitializer]
        internal static void Init()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory("fenriza").FullName);
            Console.SetOut(TextWriter.Synchronized(Output));
            // The tests block threads while they wait; the program's timers still want theirs.
            ThreadPool.SetMinThreads(32, 32);
            var ready = new ManualResetEventSlim();
            new Thread(() =>
            {
                Forms.Init(480, 640);
                ready.Set();
                Forms.Run();
            }) { IsBackground = true }.Start();
            ready.Wait();
        }

        /// <summary>
        /// Starts the program as the Mac head does, on the host's main loop.
        /// </summary>
        public static ConsoleScreen Start()
        {
            Output.GetStringBuilder().Clear();
            return Run(() =>
            {
                // The last test's window closes: its page goes, with its key monitor.
                (Xamarin.Forms.Application.Current?.MainPage as Xamarin.Forms.NavigationPage)?.CurrentPage.SendDisappearing();
                Forms.LoadApplication(new App());
                return Forms.Screen;
            });
        }

        /// <summary>
        /// Gives the host the command for the first control on screen that fits: "N" or "N text".
        /// </summary>
        public static void Click(Func<object, bool> which, string text = null) => Run(() =>
        {
            var number = Forms.Screen.Controls.ToList().FindIndex(x => which(x)) + 1;
            Assert.True(number > 0, "no such control on screen");
            Forms.Screen.Execute(text == null ? $"{number}" : $"{number} {text}");
        });

        public static T Run<T>(Func<T> function)
        {
            var result = System.Threading.Tasks.Task.Run(() => Forms.Invoke(function));
            Assert.True(result.Wait(20000), "the main loop did not answer\n" + Output);
            return result.Result;
        }

        public static void Run(Action action) => Run(() => { action(); return 0; });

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
