/*
 * Helpers shared by the session tests. They build ScreenLayout messages, fill in `Settings`, drive
 * a login through the handshake to the first screen, and track each `TestServer` so `End` can
 * dispose it. `Open` runs a fixed order: Configure, optionally reset SkinId, Start, Handshake,
 * check StartProcess, send the screen, then WaitForScreen. The frame checks in `Handshake` fail if
 * the program sends anything in a different order.
 */
using System.Linq;
using FenriZa.Services;
using FenriZa.Views;
using Xamarin.Forms;
using Xunit;
using static FenriZa.Tests.MessageTests;

namespace FenriZa.Tests
{
    /// <summary>
    /// A session of the program with the test server, from the start to the first screen.
    /// </summary>
    static class Session
    {
        /// <summary>
        /// Static, so servers outlive a single test until `End` disposes and clears them.
        /// </summary>
        static readonly System.Collections.Generic.List<TestServer> servers = new System.Collections.Generic.List<TestServer>();

        public static TestServer NewServer()
        {
            var server = new TestServer();
            servers.Add(server);
            return server;
        }

        /// <summary>
        /// Disconnects the program before the servers close, so that no lost connection starts a
        /// new login in the next test.
        /// </summary>
        public static void End()
        {
            // Runs on the main loop through `DependencyService`, like the program's own calls.
            TestHost.Run(() => DependencyService.Get<IFenriZaService>().Disconnect());
            servers.ForEach(x => x.Dispose());
            servers.Clear();
        }
        /// <summary>
        /// Four skin items; Title's red foreground is what `SessionTests` checks on a drawn label.
        /// </summary>
        public const string Skin = "Title^Foreground~#FF0000`FontSize~10|Grid^RowHeight~40|Gps^Keyboard~GPS|Photo^ImageType~Photo";

        public static string Screen(params string[] controls) => "ScreenLayout|Main|" + string.Join("`", controls);

        /// <summary>
        /// A full-width label in the Title style with tab index 999.
        /// </summary>
        public static string Label(string text) => $"Label~0~0~2~1~{B64(text)}~~~Title~l~p1~999";

        /// <summary>
        /// `tab` serves as both row and tab index, so the text boxes stack down the grid in tab
        /// order.
        /// </summary>
        public static string TextBox(string name, int tab, string style = "") => $"TextBox~0~{tab}~2~1~~~~{style}~{name}~p1~{tab}";

        /// <summary>
        /// The button's text is its name in Base64 and its action is Confirm; `returnFields` is
        /// passed already joined by '#'.
        /// </summary>
        public static string Button(string name, int tab, string returnFields) => $"Button~1~{tab}~1~1~{B64(name)}~Confirm~{returnFields}~~{name}~p1~{tab}";

        /// <summary>
        /// Header Id/Name, then the data rows 1/Foo and 2/Bar.
        /// </summary>
        public static string List(string name, int tab) => $"Grid~0~{tab}~4~3~~~~Grid~{name}~p1~{tab}~Id^Name#{B64("1")}^{B64("Foo")}#{B64("2")}^{B64("Bar")}~Id#Name~1#2";

        /// <summary>
        /// Both data cells in the Item column have the "text|[file]" form, which makes this grid an
        /// icon grid.
        /// </summary>
        public static string Icons(string name, int tab) => $"Grid~0~{tab}~4~3~~~~~{name}~p1~{tab}~Item^Id#{B64("Open|[open.png]")}^{B64("1")}#{B64("Quit|[quit.png]")}^{B64("2")}~Item#Id~1#1";

        /// <summary>
        /// Starts the program with AutoLogin on against the server, answers the handshake and
        /// sends the screen, then waits until it is drawn and takes input.
        /// </summary>
        public static TestServer Open(string screen, bool skinAsked = true, bool barcode = false)
        {
            var server = NewServer();
            Configure(server, true, barcode);
            // `Handshake` sends skin id 1, so a stored id of 0 makes the program ask for the skin.
            // With `skinAsked` false, the stored id must already be 1.
            if (skinAsked)
                Settings.SkinId = 0;
            TestHost.Start();
            Handshake(server, skinAsked);
            // Once the handshake is done, the program's first message is StartProcess with its
            // device id.
            Assert.Equal("StartProcess|phone1", server.Receive());
            server.Send(screen);
            WaitForScreen();
            return server;
        }

        public static void Configure(TestServer server, bool autoLogin, bool barcode = false)
        {
            Settings.HostName = "127.0.0.1";
            Settings.Port = server.Port.ToString();
            Settings.DeviceType = "mac";
            Settings.DeviceId = "phone1";
            Settings.AutoLogin = autoLogin;
            Settings.UseBarcode = barcode;
        }

        public static void Handshake(TestServer server, bool skinAsked)
        {
            server.Accept();
            server.Send("RequestSubscriptionInformation");
            // "mac" and "phone1" come from `Configure`; the program sends "LicenseCode" and
            // "Version" as they stand.
            Assert.Equal("SubscriptionInformation|mac|phone1|LicenseCode|Version", server.Receive());
            server.Send("DeviceInformation|1|4|10");
            if (skinAsked)
            {
                Assert.Equal("RequestSkinInformation|phone1", server.Receive());
                // The handshake's skin id of 1 is stored with this skin, so a later `Open` with
                // `skinAsked` false can reuse it.
                server.Send("SkinInformation|" + Skin);
            }
        }

        public static Grid WaitForScreen()
        {
            TestHost.WaitFor(() => App.Navigation.CurrentPage is MainPage page && page.Content is Grid, "a screen");
            // The pause lets the new page finish settling before its grid is read and used.
            System.Threading.Thread.Sleep(200);
            return TestHost.Run(() => (Grid)App.Navigation.ContentPage.Content);
        }
    }
}
