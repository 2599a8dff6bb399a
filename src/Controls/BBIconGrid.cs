using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using FenriZa.Models;
using Xamarin.Forms;

namespace FenriZa.Controls
{
    /// <summary>
    /// A grid whose rows are drawn as tiles, one a data row, from the cell written "text|[icon]".
    /// Tapping a tile selects its row and executes Command.
    /// </summary>
    public class BBIconGrid : Grid, IBBControl, IBBVariable
    {
        readonly List<Button> _tiles = new List<Button>();
        Tuple<ControlData, IList<string>, SkinInformation> _selectedItem;

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }

        /// <summary>
        /// Tiles are built when the rows arrive; a later ControlData context leaves them alone.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var rows = BindingContext as IEnumerable<Tuple<ControlData, IList<string>, SkinInformation>>;
            if (rows == null)
            {
                return;
            }

            foreach (var row in rows)
            {
                var segments = (row.Item2.FirstOrDefault(x => x.Contains("|")) ?? string.Empty).Split(Constants.SegmentSeparator, 2);
                var icon = segments.Length > 1 ? segments[1].Split(Constants.IconSeparator) : new string[0];
                var tile = new Button
                {
                    Text = segments[0],
                    ImageSource = icon.Length > 1 ? ImageSource.FromFile(icon[1]) : null,
                    BindingContext = row,
                    Command = new Command(() =>
                    {
                        _selectedItem = row;
                        Command?.Execute(CommandParameter);
                    })
                };
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                SetRow(tile, _tiles.Count);
                _tiles.Add(tile);
                Children.Add(tile);
            }
        }

        /// <summary>
        /// Same shape as BBListView.Value: the headers joined with "^", "#", then the selected row's
        /// cells, each Base64 encoded and joined with "^".
        /// </summary>
        public string Value
        {
            get
            {
                var headers = (BindingContext as ControlData).Rows.First();
                var cells = _selectedItem == null ? string.Empty : string.Join("^", _selectedItem.Item2.Select(x => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(x))));
                return string.Join("^", headers) + "#" + cells;
            }
        }

        Color IBBControl.TextColor
        {
            set
            {
                _tiles.ForEach(x => x.TextColor = value);
            }
        }

        Color IBBControl.BackgroundColor
        {
            get
            {
                return base.BackgroundColor;
            }
            set
            {
                _tiles.ForEach(x => x.BackgroundColor = value);
            }
        }
    }
}
