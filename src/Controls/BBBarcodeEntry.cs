/*
 * A horizontal StackLayout that wraps one BBEntry and forwards its font, border, length, text,
 * colour, alignment and keyboard properties to it. The layout is built first in the parameterless
 * constructor. The copying constructor then overwrites the new entry's settings with those of an
 * existing BBEntry. The inner entry's Completed event is raised again as this control's Completed
 * event. Value reports the entry's text as Base64.
 */
using System;
using Xamarin.Forms;

namespace FenriZa.Controls
{
    public class BBBarcodeEntry : StackLayout, IBBControl, IBBVariable, IEntry
    {
        /// <summary>
        /// The inner entry holds all text and formatting state; every forwarding property reads or
        /// writes it, so it must exist before any of them is used.
        /// </summary>
        BBEntry _entry;

        public Font Font
        {
            get
            {
                return _entry.Font;
            }
            set
            {
                _entry.Font = value;
            }
        }

        public bool HasBorder
        {
            get
            {
                return _entry.HasBorder;
            }
            set
            {
                _entry.HasBorder = value;
            }
        }

        public int MaxLength
        {
            get
            {
                return _entry.MaxLength;
            }
            set
            {
                _entry.MaxLength = value;
            }
        }

        public string Text
        {
            get
            {
                return _entry.Text;
            }
            set
            {
                _entry.Text = value;
            }
        }

        public Color PlaceholderTextColor
        {
            get
            {
                return _entry.PlaceholderTextColor;
            }
            set
            {
                _entry.PlaceholderTextColor = value;
            }
        }

        public TextAlignment XAlign
        {
            get
            {
                return _entry.XAlign;
            }
            set
            {
                _entry.XAlign = value;
            }
        }

        public Keyboard Keyboard
        {
            get
            {
                return _entry.Keyboard;
            }
            set
            {
                _entry.Keyboard = value;
            }
        }

        /// <summary>
        /// Raised only from _entry_Completed, when the inner entry completes.
        /// </summary>
        public event System.EventHandler Completed;

        public string Value
        {
            get
            {
                // Base64 of the UTF-8 text; null Text gives an empty value, as in BBEntry.
                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Text ?? String.Empty));
            }
        }

        /// <summary>
        /// Sets the horizontal layout and adds the single child entry, which fills the width. The
        /// copying constructor chains here, so _entry exists before it sets any property.
        /// </summary>
        public BBBarcodeEntry()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;

            _entry = new BBEntry();
            _entry.HorizontalOptions = LayoutOptions.FillAndExpand;
            _entry.Completed += _entry_Completed;

            Children.Add(_entry);
        }

        /// <summary>
        /// Starts from the default layout, then copies each visual setting from the given entry
        /// into the new inner entry. The given entry itself is not added to the layout. A null
        /// entry leaves the defaults in place.
        /// </summary>
        public BBBarcodeEntry(BBEntry entry) : this()
        {
            if (entry == null)
            {
                return;
            }

            Font = entry.Font;
            HasBorder = entry.HasBorder;
            MaxLength = entry.MaxLength;
            Text = entry.Text;
            PlaceholderTextColor = entry.PlaceholderTextColor;
            XAlign = entry.XAlign;
            Keyboard = entry.Keyboard;
            TextColor = entry.TextColor;
        }

        /// <summary>
        /// Passes on the inner entry as sender rather than this layout, so handlers that inspect
        /// the sender see the BBEntry.
        /// </summary>
        void _entry_Completed(object sender, EventArgs e)
        {
            Completed?.Invoke(sender, e);
        }

        public Color TextColor
        {
            get
            {
                return _entry.TextColor;
            }
            set
            {
                _entry.TextColor = value;
            }
        }

        /// <summary>
        /// Explicit implementation, so code holding an IBBControl colours the whole layout,
        /// including any space around the entry, not just the entry.
        /// </summary>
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
    }
}
