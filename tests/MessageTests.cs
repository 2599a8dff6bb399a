/*
 * Tests of the wire format. They cover how `ClientMessageParser` reads server messages, how client
 * messages are written by `GetMessage`, and how `ObservableRangeCollection` raises notifications.
 * A message's fields are split by '|', controls by '`', and a control's fields by '~'. Inside a
 * grid, rows are split by '#' and cells by '^'. Free text travels as Base64, so separators inside
 * it survive, as "Bar|x" shows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using FenriZa.Helpers;
using FenriZa.Messages;
using FenriZa.Models;
using FenriZa.Services;
using Xunit;

namespace FenriZa.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// UTF-8 then Base64, the form the server uses for text fields; `Session` and
        /// `SessionTests` import it with `using static`.
        /// </summary>
        public static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void DeviceInformationGivesSkinColumnsAndRows()
        {
            // The three fields after the type map in order to SkinId, GridColumns and GridRows.
            var info = ((DeviceInformationMessage)ClientMessageParser.Parse("DeviceInformation|7|4|10")).DeviceInformation;

            Assert.Equal((7, 4, 10), (info.SkinId, info.GridColumns, info.GridRows));
        }

        [Fact]
        public void SkinInformationGivesItemsAndIsStored()
        {
            // Skin items are split by '|', an item's id from its values by '^', the values by '`',
            // and each key from its value by '~'.
            var payload = "Title^Foreground~#FF0000`FontSize~10|Grid^RowHeight~40";
            var message = (SkinInformationMessage)ClientMessageParser.Parse("SkinInformation|" + payload);

            var items = message.SkinInformation.Items;
            Assert.Equal(new[] { "Title", "Grid" }, new[] { items[0].Id, items[1].Id });
            Assert.Equal("#FF0000", items[0].Values["Foreground"]);
            Assert.Equal("10", items[0].Values["FontSize"]);
            Assert.Equal("40", items[1].Values["RowHeight"]);
            // Parsing also keeps the raw payload in `Settings.SkinInformation`, so the skin can be
            // reused without asking again.
            Assert.Equal(payload, Settings.SkinInformation);
        }

        [Fact]
        public void ScreenLayoutGivesEachControl()
        {
            // The control fields in order are: type, column, row, column span, a fourth number,
            // Base64 text, action, return fields joined by '#', style id, name, process id and tab
            // index. A grid adds rows, column headers and column widths. Its header row is plain,
            // and its data cells are Base64.
            var grid = $"Grid~0~2~4~5~{B64("Items")}~~~Grid~grid1~p1~3~Id^Name#{B64("1")}^{B64("Foo")}#{B64("2")}^{B64("Bar|x")}~Id#Name~1#2";
            var text = $"ScreenLayout|Main|Label~0~0~2~1~{B64("Hello")}~~~Title~l1~p1~999`TextBox~0~1~2~1~{B64("a")}~~~~name1~p1~1`"
                + $"Button~1~4~1~1~{B64("OK")}~Confirm~name1#grid1~~@Confirm~p1~2`{grid}";

            var message = (ScreenLayoutMessage)ClientMessageParser.Parse(text);

            Assert.Equal("Main", message.ScreenType);
            Assert.Equal(new[] { FenriZaControlType.Label, FenriZaControlType.TextBox, FenriZaControlType.Button, FenriZaControlType.Grid }, message.Controls.ConvertAll(x => x.Type));
            var label = message.Controls[0];
            Assert.Equal(("Hello", "Title", "l1", 999, 2), (label.Text, label.StyleId, label.Name, label.TabIndex, label.ColumnSpan));
            var button = message.Controls[2];
            Assert.Equal((1, 4, "OK", "Confirm", "@Confirm", "p1"), (button.Column, button.Row, button.Text, button.Action, button.Name, button.ProcessId));
            Assert.Equal(new[] { "name1", "grid1" }, button.ReturnFields);
            // An empty return-field slot gives an empty list, not one empty name.
            Assert.Empty(message.Controls[1].ReturnFields);
            var rows = message.Controls[3].Rows;
            Assert.Equal(new[] { "Id", "Name" }, rows[0]);
            // Rows keeps the header as row 0, so the second data row is index 2, with its cells
            // decoded.
            Assert.Equal(new[] { "2", "Bar|x" }, rows[2]);
            Assert.Equal(new[] { "Id", "Name" }, message.Controls[3].ColumnHeaders);
            Assert.Equal(new[] { 1, 2 }, message.Controls[3].ColumnWidths);
            Assert.True(message.Controls[3].IsIconGrid == false, "the \"|\" stands in the third row, past the two that mark an icon grid");
        }

        [Fact]
        public void AnIconCellInTheFirstRowMarksAnIconGrid()
        {
            // Here the first data row holds cells of the form "text|[file]"; in the grid of the
            // test above, the only '|' is in a later row. The text, action, return-field and style
            // slots are all empty.
            var text = $"ScreenLayout|Menu|Grid~0~0~4~5~~~~~menu~p1~1~Item#{B64("Open|[open.png]")}#{B64("Quit|[quit.png]")}~Item~1";

            Assert.True(((ScreenLayoutMessage)ClientMessageParser.Parse(text)).Controls[0].IsIconGrid);
        }

        [Fact]
        public void MessagesToTheServerAreWrittenInWireForm()
        {
            // A subscription is written as its device type, device id, license code and version,
            // in that order.
            var subscription = new SubscriptionInformationMessage { SubscriptionInformation = new SubscriptionInformation { DeviceType = "android5p", DeviceId = "phone1", LicenseCode = "L", Version = "V" } };
            // A confirm is written as device id, button name and process id, then the variables
            // joined by '`'. Here `grid1`, whose value holds a '#', becomes a Row entry and
            // `name1` a Single entry.
            var confirm = new ScreenLayoutConfirmMessage
            {
                DeviceId = "phone1",
                ButtonPressed = new ControlData { Name = "@Confirm", ProcessId = "p1" },
                Variables = new Dictionary<string, string> { { "name1", "QQ==" }, { "grid1", "Id#MQ==" } }
            };

            Assert.Equal("SubscriptionInformation|android5p|phone1|L|V", subscription.GetMessage());
            Assert.Equal("ScreenLayoutConfirm|phone1|@Confirm|p1|Single~name1~QQ==`Row~grid1~Id#MQ==", confirm.GetMessage());
        }

        [Fact]
        public void RangesRaiseOneNotification()
        {
            // The collection starts with one item, so the range calls work on a non-empty list.
            var collection = new ObservableRangeCollection<int>(new[] { 1 });
            var events = new List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (sender, e) => events.Add(e.Action);

            // Two items are added but only one Add notification is raised.
            collection.AddRange(new[] { 2, 3 });
            // `ReplaceRange` drops the old items and adds the new ones under a single Reset,
            // leaving exactly 4 and 5.
            collection.ReplaceRange(new[] { 4, 5 });

            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Reset }, events);
            Assert.Equal(new[] { 4, 5 }, collection);
        }
    }
}
