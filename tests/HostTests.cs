/*
 * Tests for the host-level flow: the configuration page, login and logout, auto login and where
 * key presses go. Each test writes `Settings`, starts the program with `TestHost.Start`, and reads
 * or changes controls only inside `TestHost.Run`, so Xamarin.Forms objects are touched on the
 * host's main loop. A `TestServer` from `Session` plays the server's side of the connection.
 * `Dispose` calls `Session.End` after every test, so the program disconnects before the next test
 * starts.
 */
using System;
using System.Linq;
using System.Threading;
using FenriZa.Views;
using Xamarin.Forms;
using Xunit;
using static FenriZa.Tests.Session;

namespace FenriZa.Tests
{
    public class HostTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so `End` runs once
        /// after every test in this class.
        /// </summary>
        public void Dispose() => End();

        [Fact]
        public void TheStartShowsTheConfigurationWithTheStoredSettings()
        {
            // With AutoLogin off, `Start` stays on the configuration page instead of connecting.
            Settings.AutoLogin = false;
            Settings.HostName = "stored.example";

            var screen = TestHost.Start();

            TestHost.Run(() =>
            {
                Assert.IsType<ConfigPage>(App.Navigation.CurrentPage);
                // The first `Entry` on the configuration page holds the host name, so this shows
                // the stored value was loaded into it.
                Assert.Equal("stored.example", screen.Controls.OfType<Entry>().First().Text);
            });
        }

        [Fact]
        public void LoginSavesEveryFieldAndConfigDisconnectsBackToTheConfiguration()
        {
            var server = NewServer();
            Settings.AutoLogin = false;
            var screen = TestHost.Start();
            // The values follow the order of the `Entry` controls on the configuration page. The
            // last two come back at the end of the test as `Settings.ScreenWidth` and
            // `Settings.ScreenHeight`.
            var values = new[] { "127.0.0.1", server.Port.ToString(), "mac", "phone9", "http://127.0.0.1:1", "800", "600" };
            TestHost.Run(() =>
            {
                var entries = screen.Controls.OfType<Entry>().ToList();
                for (var i = 0; i < values.Length; i++)
                    entries[i].Text = values[i];
                // Every switch is turned on so the later check can see that switch states were
                // saved too.
                screen.Controls.OfType<Switch>().ToList().ForEach(x => x.IsToggled = true);
            });

            TestHost.Click(x => x is Button button && button.Text == "Login");
            // Login connects to the test server; `Accept` waits up to ten seconds for that
            // connection.
            server.Accept();

            Assert.True(TestHost.Run(() => App.Navigation.CurrentPage is MainPage));
            TestHost.Click(x => x is ToolbarItem item && item.Text == "Config");
            // `Receive` gives null only when the client closed the socket. So Config must close
            // the connection, not send a message.
            Assert.Null(server.Receive());
            TestHost.WaitFor(() => App.Navigation.CurrentPage is ConfigPage, "the configuration page");
            TestHost.Run(() =>
            {
                // The page was built anew after logout, so matching texts show every field was
                // stored, in the same order.
                Assert.Equal(values, screen.Controls.OfType<Entry>().Select(x => x.Text));
                Assert.All(screen.Controls.OfType<Switch>(), x => Assert.True(x.IsToggled));
                Assert.Equal((800, 600), (Settings.ScreenWidth, Settings.ScreenHeight));
            });
        }

        [Fact]
        public void WithAutoLoginTheStartLogsIn()
        {
            var server = NewServer();
            Configure(server, autoLogin: true);

            TestHost.Start();

            server.Accept();
            TestHost.WaitFor(() => App.Navigation.CurrentPage is MainPage, "MainPage");
        }

        [Fact]
        public void KeysReachMainPageOnlyWhileItIsShown()
        {
            // `Open` logs in with AutoLogin and shows two text boxes with tab indexes 1 and 2, the
            // second being `grid.Children[1]`.
            var server = Open(Screen(TextBox("name1", 1), TextBox("name2", 2)));
            var grid = Session.WaitForScreen();
            // A Tab key-up on the main page moves the focus from the first text box to the second.
            AppKit.NSEvent.KeyUp("\t");
            TestHost.WaitFor(() => ((VisualElement)grid.Children[1]).IsFocused, "the focus on the next text box");

            TestHost.Click(x => x is ToolbarItem item && item.Text == "Config");
            TestHost.WaitFor(() => App.Navigation.CurrentPage is ConfigPage, "the configuration page");
            TestHost.Click(x => x is Entry);
            AppKit.NSEvent.KeyUp("\t");
            // The pause gives a stray key event time to reach the main page; the next assert
            // checks that none did.
            Thread.Sleep(300);

            Assert.False(TestHost.Run(() => ((VisualElement)grid.Children[1]).IsFocused));
        }
    }
}
