/*
 * End-to-end tests of a session against `TestServer`. They cover the skin request, return fields,
 * list and icon selection, Tab and Return, heartbeat, an invalid subscription and reconnection.
 * Each test opens a session with `Session.Open` and acts through `TestHost.Click` or
 * `Forms.Screen.Execute` on the main loop. It then checks each frame the program sends with
 * `server.Receive`, in order.
 */
using System;
using System.Linq;
using FenriZa.Controls;
using FenriZa.Models;
using FenriZa.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.MacOS;
using Xunit;
using static FenriZa.Tests.MessageTests;
using static FenriZa.Tests.Session;

namespace FenriZa.Tests
{
    public class SessionTests : IDisposable
    {
        public void Dispose() => End();

        [Fact]
        public void TheSkinIsAskedOnlyWhenItsIdDiffersAndTheScreenIsDrawnWithIt()
        {
            // The grid's 4 columns and 10 rows come from the handshake's DeviceInformation.
            Open(Screen(Label("Hello")), skinAsked: true);
            var grid = WaitForScreen();
            TestHost.Run(() =>
            {
                Assert.Equal((4, 10), (grid.ColumnDefinitions.Count, grid.RowDefinitions.Count));
                Assert.Equal(Color.FromHex("#FF0000"), ((Label)grid.Children[0]).TextColor);
            });
            // `End` disconnects and disposes the first server before the second session starts.
            End();

            // The program stored skin id 1 in the first session, so it does not ask again. A skin
            // request here would fail the StartProcess check inside `Open`.
            Open(Screen(Label("Again")), skinAsked: false);
            grid = WaitForScreen();
            Assert.Equal("Again", TestHost.Run(() => ((Label)grid.Children[0]).Text));
        }

        [Fact]
        public void AButtonSendsItsReturnFieldsOnceAndTheNextScreenIsDrawn()
        {
            // "missing" names no control on the screen.
            var server = Open(Screen(TextBox("name1", 1), TextBox("name2", 2), Button("OK", 3, "name1#name2#missing")));
            TestHost.Click(x => x is Entry, "Ann");

            var text = TestHost.Run(() =>
            {
                var button = Forms.Screen.Controls.OfType<Button>().Single();
                button.SendClicked();
                // The second click arrives while the loading view is shown. The next frame
                // received after the new screen is the Zurück confirm, so a second OK confirm
                // would have failed that check.
                button.SendClicked();
                return ((LoadingView)App.Navigation.ContentPage.Content).LoadingText;
            });

            Assert.Equal("Processing...", text);
            // The empty name2 is still sent with an empty value; "missing" is left out entirely.
            Assert.Equal($"ScreenLayoutConfirm|phone1|OK|p1|Single~name1~{B64("Ann")}`Single~name2~", server.Receive());
            server.Send(Screen(Button("Zurück", 1, "")));
            WaitForScreen();
            TestHost.Click(x => x is Button button && button.Text == "Zurück");
            // With no return fields the confirm ends in '|'. "Zurück" also shows that non-ASCII
            // text passes through the UTF-8 frames.
            Assert.Equal("ScreenLayoutConfirm|phone1|Zurück|p1|", server.Receive());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AListRowAndAnIconTileAreSentAsHeaderAndRow(bool scanWithCamera)
        {
            var server = Open(Screen(TextBox("name1", 1), List("grid1", 2), Button("OK", 3, "grid1")), barcode: scanWithCamera);
            var row = 0;
            // `FindIndex` calls the predicate on each control in order and stops at the first
            // match. So `row` counts the list cells seen, and the second cell is picked: the 2/Bar
            // row, since the header is not a cell.
            TestHost.Click(x => x is Tuple<ListView, Cell> && row++ == 1);
            TestHost.Click(x => x is Button button && button.Text == "OK");

            // A list row is sent as the plain header, then '#' and the chosen row's cells in
            // Base64.
            Assert.Equal($"ScreenLayoutConfirm|phone1|OK|p1|Row~grid1~Id^Name#{B64("2")}^{B64("Bar")}", server.Receive());
            Assert.Contains("| Id | Name |", TestHost.Output.ToString());
            // The console drawing marks the selected row with '*'.
            Assert.Contains("| 2 | Bar | *", TestHost.Output.ToString());

            server.Send(Screen(TextBox("name1", 1), Icons("menu", 2), Button("@Confirm", 3, "menu")));
            WaitForScreen();
            // On an icon grid, each tile shows as a Button labelled with the cell text before '|'.
            TestHost.Click(x => x is Button button && button.Text == "Quit");
            // The tile sends the full cell text, image part included, together with its Id cell.
            Assert.Equal($"ScreenLayoutConfirm|phone1|@Confirm|p1|Row~menu~Item^Id#{B64("Quit|[quit.png]")}^{B64("2")}", server.Receive());
        }

        [Fact]
        public void TabGoesToTheNextTextBoxAndReturnOntoAButtonRunsIt()
        {
            var server = Open(Screen(TextBox("name1", 1), TextBox("name2", 2), Button("OK", 3, "name2")));
            var grid = WaitForScreen();

            // The host command "tab" moves focus from name1 to name2.
            TestHost.Run(() => Forms.Screen.Execute("tab"));
            TestHost.WaitFor(() => ((VisualElement)grid.Children[1]).IsFocused, "the focus on the next text box");
            TestHost.Run(() => Forms.Screen.Execute("return"));

            // Return on name2 moves onto the button and runs it, sending name2's empty value.
            Assert.Equal("ScreenLayoutConfirm|phone1|OK|p1|Single~name2~", server.Receive());
        }

        [Fact]
        public void ReturnOnTheLastTextBoxKeepsItsFocusWhenTabIndexesStartAtZero()
        {
            // Tab indexes 0 and 1 with no button after the last text box.
            var server = Open(Screen(TextBox("name1", 0), TextBox("name2", 1)));
            var grid = WaitForScreen();

            TestHost.Click(x => x is Entry, "Ann");
            TestHost.Run(() => Forms.Screen.Execute("tab"));
            TestHost.WaitFor(() => ((VisualElement)grid.Children[1]).IsFocused, "the focus on the last text box");
            TestHost.Run(() => Forms.Screen.Execute("return"));
            // The pause gives any focus change time to happen before the check.
            System.Threading.Thread.Sleep(300);

            Assert.True(TestHost.Run(() => ((VisualElement)grid.Children[1]).IsFocused));
        }

        [Fact]
        public void ABarcodeFieldWithoutTextAndAListWithoutHeadersAreTaken()
        {
            TestHost.Run(() =>
            {
                // A barcode field with no text gives an empty string, not null.
                Assert.Equal("", new BBBarcodeEntry().Value);
                // The binding context changes three times: null headers, an empty header list,
                // then no context. None of them adds a child.
                var header = new BBListViewHeaderGrid { BindingContext = Tuple.Create(new ControlData(), new SkinInformation()) };
                header.BindingContext = Tuple.Create(new ControlData { ColumnHeaders = new System.Collections.Generic.List<string>() }, new SkinInformation());
                header.BindingContext = null;
                Assert.Empty(header.Children);
            });
        }

        [Fact]
        public void AServerHeartbeatIsAnswered()
        {
            var server = Open(Screen(Label("Hello")));

            // A server Heartbeat is answered with Heartbeat and the device id.
            server.Send("Heartbeat");

            Assert.Equal("Heartbeat|phone1", server.Receive());
        }

        [Fact]
        public void AnInvalidSubscriptionGivesTheAlertAndTheConfigurationAgain()
        {
            var server = NewServer();
            Configure(server, autoLogin: false);
            TestHost.Start();
            TestHost.Click(x => x is Button button && button.Text == "Login");

            server.Accept();
            server.Send("RequestSubscriptionInformation");
            // The subscription frame is read only to keep the frame order; its content is checked
            // in `Handshake`.
            server.Receive();
            server.Send("InvalidSubscriptionInformation");

            // Alerts are printed to the console, which `TestHost` captures in `Output`.
            TestHost.WaitFor(() => TestHost.Output.ToString().Contains("ALERT Error: Invalid subscriptioninfo"), "the alert");
            TestHost.WaitFor(() => App.Navigation.CurrentPage is ConfigPage, "the configuration page");
        }

        [Fact]
        public void AClosedConnectionLeadsToANewLogin()
        {
            var server = Open(Screen(Label("Hello")));

            // Only the client socket closes; the listener keeps running, so the program can
            // connect again.
            server.Close();

            // `Handshake` accepts the new connection; the stored skin id already matches, so no
            // skin request comes.
            Handshake(server, skinAsked: false);
            Assert.Equal("StartProcess|phone1", server.Receive());
        }
    }
}
