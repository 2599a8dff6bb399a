// Stand-in for the macOS host's window: shows the navigation page's current page on the console and
// takes the user's clicks, typing and keys as commands, one a line. Part of the macOS host stand-in.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using AppKit;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.MacOS
{
    public class ConsoleScreen
    {
        readonly NavigationPage navigation;
        readonly TextWriter output;
        readonly List<object> numbered = new List<object>();
        Page current;
        VisualElement focused;

        public ConsoleScreen(Application application, TextWriter output)
        {
            this.output = output;
            navigation = (NavigationPage)application.MainPage;
            navigation.IsPlatformEnabled = true;
            application.DescendantAdded += (sender, e) =>
            {
                if (e.Element is VisualElement view)
                {
                    view.FocusChangeRequested -= OnFocusChangeRequested;
                    view.FocusChangeRequested += OnFocusChangeRequested;
                }
            };
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                this.output.WriteLine($"ALERT {alert.Title}: {alert.Message}");
                // Every alert is answered at once with false, as if cancelled, where a real window
                // shows the dialog and waits for the user; here its title and message only go to
                // the output.
                alert.SetResult(false);
            });
            navigation.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(NavigationPage.CurrentPage))
                    ShowCurrentPage();
            };
            ShowCurrentPage();
        }

        /// <summary>
        /// The controls of the current page as the last Print numbered them, from 1.
        /// </summary>
        public IReadOnlyList<object> Controls => numbered;

        void ShowCurrentPage()
        {
            if (current == navigation.CurrentPage)
                return;
            if (current != null)
            {
                current.PropertyChanged -= OnPagePropertyChanged;
                current.SendDisappearing();
            }
            current = navigation.CurrentPage;
            current.PropertyChanged += OnPagePropertyChanged;
            current.SendAppearing();
            Print();
        }

        void OnPagePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ContentPage.Content))
                Print();
        }

        void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
        {
            var view = (VisualElement)sender;
            if (e.Focus && focused != null && focused != view)
                ((IElementController)focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            focused = e.Focus ? view : focused == view ? null : focused;
            ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, e.Focus);
            // Each focus request succeeds at once with no native view behind it, so the stub
            // itself clears the previously focused view's IsFocused, keeping at most one view
            // focused.
            e.Result = true;
        }

        public void Print()
        {
            numbered.Clear();
            output.WriteLine($"=== {current.Title} ===");
            foreach (var item in current.ToolbarItems)
                Line(item, $"<{item.Text}> (toolbar)");
            if (current is ContentPage page && page.Content != null)
                Print(page.Content);
            output.WriteLine("---");
        }

        void Print(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    Line(label, label.Text);
                    return;
                case Entry entry:
                    Line(entry, $"[{entry.Text}]" + (IsFocused(entry) ? " *" : ""));
                    return;
                case Switch toggle:
                    Line(toggle, toggle.IsToggled ? "(on)" : "(off)");
                    return;
                case Button button:
                    Line(button, $"<{button.Text}>");
                    return;
                case Image image when image.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    Line(image, $"{{{(image.Source as FileImageSource)?.File}}}");
                    return;
                case ListView list:
                    if (((IListViewController)list).HeaderElement is Element header)
                        output.WriteLine($"      | {string.Join(" | ", Texts(header))} |");
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var i = 0; i < cells.Count; i++)
                        Line(Tuple.Create(list, cells[i]), $"| {string.Join(" | ", Texts(cells[i]))} |" + (cells[i].BindingContext == list.SelectedItem ? " *" : ""));
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Print(child);
        }

        static bool IsFocused(VisualElement view) => view != null && (view.IsFocused || IsFocused(view.Parent as VisualElement));

        /// <summary>
        /// A disabled layout takes no taps for the views in it.
        /// </summary>
        static bool IsEnabled(VisualElement view) => view == null || (view.IsEnabled && IsEnabled(view.Parent as VisualElement));

        static IEnumerable<string> Texts(Element element)
        {
            if (element is Label label)
                return label.Text == null ? Enumerable.Empty<string>() : new[] { label.Text };
            return ((IElementController)element).LogicalChildren.SelectMany(Texts);
        }

        void Line(object control, string text)
        {
            numbered.Add(control);
            output.WriteLine($"{numbered.Count,4}  {text}");
        }

        /// <summary>
        /// "N" clicks control N, "N text" types the text into entry N, "tab" and "return" send that
        /// key, "show" prints the screen again.
        /// </summary>
        public void Execute(string command)
        {
            var parts = command.Trim().Split(new[] { ' ' }, 2);
            if (parts[0] == "tab" || parts[0] == "return")
                NSEvent.KeyUp(parts[0] == "tab" ? "\t" : "\r");
            else if (int.TryParse(parts[0], out var number) && number > 0 && number <= numbered.Count)
                Click(numbered[number - 1], parts.Length > 1 ? parts[1] : null);
            else if (parts[0] != "show")
                output.WriteLine("? N | N text | tab | return | show | quit");
            Print();
        }

        void Click(object control, string text)
        {
            switch (control)
            {
                case ToolbarItem item:
                    ((IMenuItemController)item).Activate();
                    break;
                case Button button:
                    button.SendClicked();
                    break;
                case Switch toggle:
                    toggle.IsToggled = !toggle.IsToggled;
                    break;
                case Entry entry:
                    entry.Focus();
                    if (text != null)
                        entry.Text = text;
                    break;
                // A tap on an image inside a disabled layout is dropped silently.
                case Image image when IsEnabled(image):
                    image.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(image);
                    break;
                case Tuple<ListView, Cell> row:
                    row.Item1.SelectedItem = row.Item2.BindingContext;
                    break;
            }
        }
    }
}
