/*
 * Tests the client's device features against the stub devices: the GPS field's error and retry,
 * the choice between location readings, and camera capture with its image uploads ahead of the
 * screen's confirmation. Each test opens a scripted screen, drives it with TestHost clicks and
 * waits, and reads what the client sent on the server side. The stub devices are fed through
 * FENRIZA_GPS_POSITION and FENRIZA_CAMERA_IMAGE. Uploads land on a local HttpListener on a free
 * port, set as Settings.ImageServer.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using FenriZa.Controls;
using FenriZa.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using XLabs.Platform.Services.Geolocation;
using Xunit;
using static FenriZa.Tests.MessageTests;
using static FenriZa.Tests.Session;

namespace FenriZa.Tests
{
    public class DeviceTests : IDisposable
    {
        /// <summary>
        /// The image control line shared by the camera tests; the upload test expects its photo to
        /// arrive as delivery.png.
        /// </summary>
        const string Photo = "Image~0~1~4~3~VGFrZQ==~~~Photo~photo~p1~999~~delivery";

        public void Dispose()
        {
            End();
            // Clearing both variables makes the stubs fail again, with no location fix and no
            // camera image, so no test inherits another's position or photo.
            Environment.SetEnvironmentVariable("FENRIZA_GPS_POSITION", null);
            Environment.SetEnvironmentVariable("FENRIZA_CAMERA_IMAGE", null);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void TheGpsFieldShowsTheErrorThenOnRetryThePositionItSends(bool scanWithCamera)
        {
            // No position is set yet, so the stub geolocator fails and the field first shows the
            // error; this holds for both values of barcode.
            var server = Open(Screen(TextBox("position", 1, "Gps"), Button("OK", 2, "position")), barcode: scanWithCamera);
            TestHost.WaitFor(() => OnScreen().OfType<Entry>().Single().Text == "Error getting location. Please try again.", "the error");

            Environment.SetEnvironmentVariable("FENRIZA_GPS_POSITION", "52.5,4.25,5");
            TestHost.Click(x => x is Image);
            // The reading "52.5,4.25,5" is shown as latitude;longitude:accuracy, giving
            // "52.5;4.25:5".
            TestHost.WaitFor(() => OnScreen().OfType<Entry>().Single().Text == "52.5;4.25:5", "the position");
            TestHost.Click(x => x is Button button && button.Text == "OK");

            Assert.Equal($"ScreenLayoutConfirm|phone1|OK|p1|Single~position~{B64("52.5;4.25:5")}", server.Receive());
        }

        [Fact]
        public void ASecondReadingIsTakenWhenTheFirstIsLessAccurateAndTheBetterKept()
        {
            var platform = DependencyService.Get<IGeolocator>();
            var readings = new Readings(10, 3, 2, 9);
            // The test's readings replace the stub geolocator; finally puts the stub back so later
            // tests use it again.
            DependencyService.RegisterSingleton<IGeolocator>(readings);
            try
            {
                var service = new LocalizationService();
                Assert.Equal(3, service.GetPosition(5).Result.Accuracy);
                Assert.Equal(2, service.GetPosition(5).Result.Accuracy);
                // Desired accuracy 5: the first call reads 10, which is worse, takes a second
                // reading of 3 and keeps it; the second call reads 2, which is good enough alone,
                // so three readings are taken and 9 is never read.
                Assert.Equal(3, readings.Taken);
            }
            finally
            {
                DependencyService.RegisterSingleton(platform);
            }
        }

        [Fact]
        public void TheCapturedImageAndTheImageFolderAreUploadedBeforeTheConfirmation()
        {
            var image = Path.GetTempFileName();
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71, 1, 2, 3 });
            Environment.SetEnvironmentVariable("FENRIZA_CAMERA_IMAGE", image);
            using var images = new HttpListener();
            Settings.ImageServer = Listen(images);
            var server = Open(Screen(Photo, Button("@Confirm", 1, "")));
            Directory.CreateDirectory("bizImage");
            // A file in bizImage is uploaded along with the photo; finally deletes it so other
            // tests don't upload it too.
            File.WriteAllBytes("bizImage/left.png", new byte[] { 7, 8 });
            try
            {
                TestHost.Click(x => x is Button button && button.Text == "Take");
                TestHost.WaitFor(() => OnScreen().OfType<BBImageControl>().Single().ImageFile != null, "the image");
                TestHost.Click(x => x is Button button && button.Text == "@Confirm");

                // The two uploads may arrive in either order, so they are sorted by file name
                // before comparing.
                var uploads = new[] { TakeUpload(images), TakeUpload(images) }.OrderBy(upload => upload.Item1);
                Assert.Equal(new[] { ("delivery.png", Convert.ToBase64String(File.ReadAllBytes(image))), ("left.png", Convert.ToBase64String(new byte[] { 7, 8 })) }, uploads);
                Assert.Equal("ScreenLayoutConfirm|phone1|@Confirm|p1|", server.Receive());
            }
            finally
            {
                File.Delete("bizImage/left.png");
            }
        }

        [Fact]
        public void AFailedCaptureOrUploadGivesItsAlertAndAFailedUploadKeepsTheScreenForARetry()
        {
            // Nothing listens on this free port, so the later upload fails.
            Settings.ImageServer = $"http://127.0.0.1:{FreePort()}/";
            var server = Open(Screen(Photo, Button("@Confirm", 1, "")));
            TestHost.Click(x => x is Button button && button.Text == "Take");
            TestHost.WaitFor(() => TestHost.Output.ToString().Contains("ALERT Error: No camera image"), "the capture's alert");
            Assert.Null(TestHost.Run(() => OnScreen().OfType<BBImageControl>().Single().ImageFile));

            // GetTempFileName makes an empty file, so ImageFile becomes an empty array, which
            // still counts as taken.
            Environment.SetEnvironmentVariable("FENRIZA_CAMERA_IMAGE", Path.GetTempFileName());
            TestHost.Click(x => x is Button button && button.Text == "Take");
            TestHost.WaitFor(() => OnScreen().OfType<BBImageControl>().Single().ImageFile != null, "the image");

            TestHost.Click(x => x is Button button && button.Text == "@Confirm");
            TestHost.WaitFor(() => TestHost.Output.ToString().Contains("ALERT Error: Error uploading, please try again"), "the upload's alert");

            using var images = new HttpListener();
            Settings.ImageServer = Listen(images);
            // The failed upload left the screen in place, so the same Confirm now retries against
            // a listening server.
            TestHost.Click(x => x is Button button && button.Text == "@Confirm");
            TakeUpload(images);
            Assert.Equal("ScreenLayoutConfirm|phone1|@Confirm|p1|", server.Receive());
        }

        /// <summary>
        /// BBImageControl is a StackLayout, which ConsoleScreen doesn't number, so it is found only
        /// among the page Grid's children.
        /// </summary>
        static System.Collections.Generic.IReadOnlyList<object> OnScreen() => Xamarin.Forms.Platform.MacOS.Forms.Screen.Controls.Concat(((Grid)App.Navigation.ContentPage.Content).Children).ToList();

        /// <summary>
        /// The next upload's file name and Base64 data, answered with 200.
        /// </summary>
        static (string, string) TakeUpload(HttpListener images)
        {
            var upload = images.GetContextAsync();
            // Waits up to ten seconds; the response is closed without a status set, so the client
            // gets 200.
            Assert.True(upload.Wait(10000), "no upload");
            var body = JObject.Parse(new StreamReader(upload.Result.Request.InputStream).ReadToEnd());
            upload.Result.Response.Close();
            return ((string)body["fileName"], (string)body["fileData"]);
        }

        static int FreePort()
        {
            // Port 0 lets the system pick an unused port, which is read and freed for the caller.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        static string Listen(HttpListener listener)
        {
            var address = $"http://127.0.0.1:{FreePort()}/";
            listener.Prefixes.Add(address);
            listener.Start();
            return address;
        }

        class Readings : IGeolocator
        {
            readonly double[] accuracies;

            public Readings(params double[] accuracies) => this.accuracies = accuracies;

            public int Taken { get; private set; }

            public double DesiredAccuracy { get; set; }

            /// <summary>
            /// Each call returns the next accuracy in order; a call past the last value throws
            /// IndexOutOfRangeException.
            /// </summary>
            public Task<Position> GetPositionAsync(int timeout) => Task.FromResult(new Position { Accuracy = accuracies[Taken++] });
        }
    }
}
