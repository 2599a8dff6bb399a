/*
 * A Button whose text colour, font size and font attributes can also be set through IBBControl and
 * IBBFont; each explicit setter writes straight to the matching Button property.
 */
using Xamarin.Forms;

namespace FenriZa.Controls
{
    public class BBButton : Button, IBBControl, IBBFont
    {
        /// <summary>
        /// Write-only through the interface; reading the colour goes through Button.TextColor.
        /// </summary>
        Color IBBControl.TextColor
        {
            set
            {
                base.TextColor = value;
            }
        }

        double IBBFont.FontSize
        {
            set
            {
                base.FontSize = value;
            }
        }

        FontAttributes IBBFont.FontAttributes
        {
            set
            {
                base.FontAttributes = value;
            }
        }

        /// <summary>
        /// Gets and sets the Button's own background colour.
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
