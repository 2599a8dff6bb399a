/*
 * An Entry that exposes its text as a Base64 Value and implements the shared control interfaces.
 * Text, Keyboard and the Completed event are mapped explicitly onto the base Entry members, so
 * wrappers such as BBBarcodeEntry and GPSBBEntry can drive it through IEntry. Font, HasBorder,
 * MaxLength, PlaceholderTextColor and XAlign are plain stored properties that wrappers copy
 * between entries.
 */
using System;
using Xamarin.Forms;

namespace FenriZa.Controls
{
    public class BBEntry : Entry, IBBControl, IBBVariable, IEntry
    {
        /// <summary>
        /// Null or empty text gives an empty string, not the Base64 of zero bytes. Any other text
        /// is UTF-8 encoded first, so non-ASCII characters survive the conversion.
        /// </summary>
        public string Value
        {
            get
            {
                if (String.IsNullOrEmpty(this.Text))
                    return String.Empty;
                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.Text));
            }
        }

        /// <summary>
        /// Font, HasBorder, MaxLength, PlaceholderTextColor and XAlign are auto-properties with no
        /// behaviour of their own in this class.
        /// </summary>
        public Font Font { get; set; }

        Color IBBControl.TextColor
        {
            set
            {
                base.TextColor = value;
            }
        }

        public bool HasBorder { get; set; }

        public int MaxLength { get; set; }

        public Color PlaceholderTextColor { get; set; }

        public TextAlignment XAlign { get; set; }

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

        string IEntry.Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        Keyboard IEntry.Keyboard
        {
            get
            {
                return base.Keyboard;
            }
            set
            {
                base.Keyboard = value;
            }
        }

        /// <summary>
        /// Adding or removing a handler through IEntry subscribes it directly to the base Entry's
        /// Completed event; no separate event is kept.
        /// </summary>
        event EventHandler IEntry.Completed
        {
            add
            {
                base.Completed += value;
            }
            remove
            {
                base.Completed -= value;
            }
        }
    }
}
