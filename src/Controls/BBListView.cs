/*
 * A ListView whose Value turns the header row and the selected row into one string. Headers come
 * from the first row of the bound ControlData. Cells come from the selected item, which must be
 * the same three-part tuple that BBListViewCell binds to. FontSize, TextColor and
 * AlternatingRowBackgroundColor are plain stored properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenriZa.Models;
using Xamarin.Forms;
using System.Collections;
using FenriZa.ViewModels;

namespace FenriZa.Controls
{
    public class BBListView : ListView, IBBControl, IBBFont, IBBVariable
    {
        public FontAttributes FontAttributes { get; set; }

        public double FontSize { get; set; }

        public Color TextColor { get; set; }

        public Color AlternatingRowBackgroundColor { get; set; }

        Color IBBControl.BackgroundColor
        {
            get
            {
                return base.BackgroundColor;
            }
            set
            {
                base.BackgroundColor = value;
            }
        }

        /// <summary>
        /// The result looks like "h1^h2#c1^c2", where the cell values are Base64 and the headers
        /// are not. With no selection it ends at "#". Because the "#" is always present,
        /// ScreenLayoutConfirmMessage tags this variable as a "Row" value.
        /// </summary>
        public string Value
        {
            get
            {
                var output = new StringBuilder();

                // The bound context must be ControlData with at least one row; the entries of its
                // first row are the header names.
                var headers = (BindingContext as ControlData).Rows.First();

                var cell = SelectedItem as Tuple<ControlData, IList<string>, SkinInformation>;
                output.Append(string.Join("^", headers));
                output.Append("#");
                if (cell != null)
                {
                    output.Append(string.Join("^", cell.Item2.Select(x => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(x)))));
                }

                return output.ToString();
            }
        }
    }
}
