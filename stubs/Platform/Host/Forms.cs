// Stand-in for the macOS host: Xamarin.Mac with Xamarin.Forms' macOS platform, which can't be had
// here. It gives Xamarin.Forms its platform services, runs the main loop on the main thread with a
// SynchronizationContext, and shows the application on the console (ConsoleScreen).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;
using XLabs.Platform.Services.Geolocation;
using XLabs.Platform.Services.Media;

namespace Xamarin.Forms.Platform.MacOS
{
    public static class Forms
    {
        static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        static Thread mainThread;

        public static ConsoleScreen Screen { get; private set; }

        /// <summary>
        /// Sets up what Xamarin.Forms asks of its platform, with a window of the given size, and
        /// makes the calling thread the main thread.
        /// </summary>
        public static void Init(double width, double height)
        {
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new MainLoopContext());
            Device.PlatformServices = new PlatformServices();
            Device.Info = new WindowInfo(new Size(width, height));
            Device.SetIdiom(TargetIdiom.Desktop);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.Register<IGeolocator, Geolocator>();
            DependencyService.Register<IMediaPicker, MediaPicker>();
        }

        /// <summary>
        /// Shows the application's pages on the console and starts it.
        /// </summary>
        public static void LoadApplication(Application application)
        {
            Application.Current = application;
            Screen = new ConsoleScreen(application, Console.Out);
            application.SendStart();
        }

        /// <summary>
        /// The main loop: runs what is posted to the main thread until Quit. Each line of the
        /// input, if any, is a command for the screen.
        /// </summary>
        public static void Run(TextReader input = null)
        {
            if (input != null)
            {
                new Thread(() =>
                {
                    string line;
                    while ((line = input.ReadLine()) != null && line.Trim() != "quit")
                    {
                        var command = line;
                        Post(() => Screen.Execute(command));
                    }
                    Quit();
                }) { IsBackground = true }.Start();
            }
            foreach (var action in queue.GetConsumingEnumerable())
            {
                action();
            }
        }

        public static void Quit()
        {
            queue.CompleteAdding();
        }

        public static void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>
        /// Runs a function on the main loop and waits for its result.
        /// </summary>
        public static T Invoke<T>(Func<T> function)
        {
            var result = new TaskCompletionSource<T>();
            Post(() =>
            {
                try { result.SetResult(function()); }
                catch (Exception ex) { result.SetException(ex); }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        class MainLoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Forms.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => { d(state); return 0; });
        }

        class WindowInfo : DeviceInfo
        {
            readonly Size size;

            public WindowInfo(Size size)
            {
                this.size = size;
            }

            public override Size PixelScreenSize => size;
            public override Size ScaledScreenSize => size;
            public override double ScalingFactor => 1;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => Thread.CurrentThread != mainThread;

            public string RuntimePlatform => Device.macOS;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => Post(action);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => Post(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));
            }

            public Ticker CreateTicker() => throw new NotSupportedException();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => throw new NotSupportedException();

            public string GetMD5Hash(string input) => throw new NotSupportedException();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : 14;

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri)
            {
            }

            public void QuitApplication() => Quit();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }
    }
}
