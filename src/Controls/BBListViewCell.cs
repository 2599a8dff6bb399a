/*
 * Builds the grid for a list's header row and for each data row from ControlData column widths.
 * Each binding change adds star-sized columns and BBLabel children. Widths of zero hide a column.
 * Labels are styled from the SkinInformation item whose Id matches the control's StyleId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FenriZa.Models;
using Xamarin.Forms;

namespace FenriZa.Controls
{
    public class BBListViewHeaderGrid : Grid
    {
        public BBListViewHeaderGrid()
        {
            ColumnDefinitions = new ColumnDefinitionCollection();
        }

        /// <summary>
        /// Expects a tuple of ControlData and SkinInformation. Any other context, or a first header
        /// that is null or empty, leaves the grid empty.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var data = BindingContext as Tuple<ControlData, SkinInformation>;

            var control = data?.Item1;
            var skinInformation = data?.Item2;

            if (control != null && control.ColumnHeaders != null && !string.IsNullOrEmpty(control.ColumnHeaders.FirstOrDefault()))
            {
                // Star widths are proportional: widths 1 and 2 give the first column one third and
                // the second two thirds of the width.
                for (var columnCounter = 0; columnCounter < control.ColumnWidths.Count; columnCounter++)
                {
                    ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(control.ColumnWidths[columnCounter], GridUnitType.Star) });
                }

                // A grey label behind the header text, spanning as many columns as there are
                // headers.
                var backgroundView = new Label
                {
                    HorizontalOptions = LayoutOptions.Fill,
                };

                SetColumnSpan(backgroundView, control.ColumnHeaders.Count);
                backgroundView.BackgroundColor = Color.FromRgb(211, 211, 211);
                Children.Add(backgroundView);

                if (control.ColumnHeaders != null && control.ColumnHeaders.Count > 0)
                {
                    for (var columnHeaderCounter = 0; columnHeaderCounter < control.ColumnHeaders.Count; columnHeaderCounter++)
                    {
                        // Headers are indexed into ColumnWidths, so there must be a width for each
                        // header. A width of 0 keeps the column but gives it no label.
                        if (control.ColumnWidths[columnHeaderCounter] > 0)
                        {
                            var label = new BBLabel
                            {
                                Text = control.ColumnHeaders[columnHeaderCounter],
                                HorizontalOptions = LayoutOptions.Start,
                                VerticalOptions = LayoutOptions.Center
                            };

                            // Styling applies only when StyleId is non-empty and exactly one skin
                            // item carries that Id; Single throws if several do.
                            if (control.StyleId != String.Empty)
                            {
                                if( skinInformation.Items.Any(x => x.Id == control.StyleId) ){
                                    foreach (var prop in skinInformation.Items.Single(x => x.Id == control.StyleId).Values)
                                    {
                                        switch (prop.Key)
                                        {
                                            case "Foreground":
                                                label.TextColor = Color.FromHex(prop.Value);
                                                break;
                                            case "FontSize":
                                                // The skin size is scaled by 1.2 off the desktop and
                                                // by 2 on it: "10" gives 12 on a phone and 20 on a
                                                // desktop.
                                                label.FontSize = double.Parse(prop.Value) * (Device.Idiom != TargetIdiom.Desktop ? 1.2 : 2);
                                                break;
                                            case "FontWeight":
                                                // Any FontWeight entry makes the text bold, whatever
                                                // its value.
                                                label.FontAttributes = FontAttributes.Bold;
                                                break;
                                        }
                                    }
                                }
                            }

                            Grid.SetColumn(label, columnHeaderCounter);
                            Children.Add(label);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A list row rendered as a grid with one label per visible column; its binding context is a
    /// tuple of the list's ControlData, the row's values and the skin.
    /// </summary>
    public class BBListViewCell : ViewCell
    {
        private Grid DataGrid = new Grid();

        public BBListViewCell()
        {
            View = DataGrid;
            DataGrid.ColumnDefinitions = new ColumnDefinitionCollection();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A hard cast, so any other binding context throws here. A null row leaves the cell
            // blank.
            var data = (Tuple<ControlData, IList<string>, SkinInformation>)BindingContext;

            var control = data.Item1;
            var row = data.Item2;
            var skinInformation = data.Item3;

            if (row != null)
            {
                for (var columnCounter = 0; columnCounter < control.ColumnWidths.Count; columnCounter++)
                {
                    DataGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(control.ColumnWidths[columnCounter], GridUnitType.Star) });
                }

                for (var columnCounter = 0; columnCounter < row.Count; columnCounter++)
                {
                    // Values beyond the number of widths, and columns of width 0, get no label.
                    if (control.ColumnWidths.Count > columnCounter && control.ColumnWidths[columnCounter] > 0)
                    {
                        var label = new BBLabel
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center,
                            Text = row[columnCounter]
                        };

                        // The same skin lookup and scaling as the header labels: Foreground
                        // colour, FontSize times 1.2 or 2, and FontWeight to bold.
                        if (control.StyleId != String.Empty)
                        {
                            if (skinInformation.Items.Any(x => x.Id == control.StyleId))
                            {
                                foreach (var prop in skinInformation.Items.Single(x => x.Id == control.StyleId).Values)
                                {
                                    switch (prop.Key)
                                    {
                                        case "Foreground":
                                            label.TextColor = Color.FromHex(prop.Value);
                                            break;
                                        case "FontSize":
                                            label.FontSize = double.Parse(prop.Value) * (Device.Idiom != TargetIdiom.Desktop ? 1.2 : 2);
                                            break;
                                        case "FontWeight":
                                            label.FontAttributes = FontAttributes.Bold;
                                            break;
                                    }
                                }
                            }
                        }

                        Grid.SetColumn(label, columnCounter);
                        DataGrid.Children.Add(label);
                    }
                }
            }
        }
    }
}
