/*
 * An entry that fills itself with the device's position and cannot be typed into. It copies the
 * look of a BBEntry or BBBarcodeEntry into a new inner BBEntry and disables it. It then asks the
 * localization service for a position string right away. While the request runs the text reads
 * "Loading...". On failure an error text and a refresh image appear, and tapping the image starts
 * the request again.
 */
using System;
using Xamarin.Forms;
using FenriZa.Services;
using XLabs.Platform.Services.Geolocation;

namespace FenriZa.Controls
{
    public class GPSBBEntry : StackLayout, IBBControl, IBBVariable, IEntry
    {
        BBEntry _entry;
        Image _refreshImage;

        ILocalizationService localizationService;

        /// <summary>
        /// _entry must be created before CopyEntry, because every copied property writes through to
        /// it.
        /// </summary>
        public GPSBBEntry(BBEntry entry)
        {
            _entry = new BBEntry();
            CopyEntry(entry);
            Initialize();
        }

        public GPSBBEntry(BBBarcodeEntry entry)
        {
            _entry = new BBEntry();
            CopyEntry(entry);
            Initialize();
        }

        void Initialize()
        {
            Orientation = StackOrientation.Horizontal;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            // Only the inner entry is disabled, so the user cannot type over the position text
            // and the refresh image still takes taps.
            _entry.HorizontalOptions = LayoutOptions.FillAndExpand;
            _entry.IsEnabled = false;

            // Hidden until a location request fails; the tap gesture reruns GetPosition.
            _refreshImage = new Image
            {
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource.FromFile("refresh.png")
            };
            _refreshImage.GestureRecognizers.Add(new TapGestureRecognizer { Command = RetryCommand });
            _refreshImage.IsVisible = false;

            Children.Add(_entry);
            Children.Add(_refreshImage);

            // Must be assigned before GetPosition, which uses it at once.
            localizationService = StateStorage.LocalizationService;
            GetPosition();
        }

        void CopyEntry(BBEntry entry)
        {
            Font = entry.Font;
            HasBorder = entry.HasBorder;
            MaxLength = entry.MaxLength;
            // The copied text is replaced right away by "Loading..." when Initialize calls
            // GetPosition.
            Text = entry.Text;
            PlaceholderTextColor = entry.PlaceholderTextColor;
            XAlign = entry.XAlign;
            Keyboard = entry.Keyboard;
            TextColor = entry.TextColor;
        }

        void CopyEntry(BBBarcodeEntry entry)
        {
            Font = entry.Font;
            HasBorder = entry.HasBorder;
            MaxLength = entry.MaxLength;
            Text = entry.Text;
            PlaceholderTextColor = entry.PlaceholderTextColor;
            XAlign = entry.XAlign;
            Keyboard = entry.Keyboard;
            TextColor = entry.TextColor;
            // Only this overload disables the inner entry here; Initialize disables it again for
            // both overloads anyway.
            _entry.IsEnabled = false;
        }

        /// <summary>
        /// async void, so callers do not wait for it. The text passes through "Loading..." before
        /// the position string arrives. Any exception from the service is caught here and shown as
        /// text instead of reaching the caller.
        /// </summary>
        async void GetPosition()
        {
            _refreshImage.IsVisible = false;
            Text = "Loading...";
            try
            {
                // Accuracy 1 is passed on to LocalizationService.GetPosition, which compares each
                // fix's accuracy against it.
                Text = await localizationService.GetPositionString(1);
            }
            catch (System.Exception)
            {
                _refreshImage.IsVisible = true;
                Text = "Error getting location. Please try again.";
            }
        }

        /// <summary>
        /// Returns a new Command on each read; Initialize reads it once for the tap gesture.
        /// </summary>
        System.Windows.Input.ICommand RetryCommand
        {
            get
            {
                return new Command(x =>
                {
                    GetPosition();
                });
            }
        }

        public event System.EventHandler Completed;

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
        /// Base64 of whatever the entry shows, so reading it before the request finishes gives the
        /// encoded "Loading..." or error text.
        /// </summary>
        public string Value
        {
            get
            {
                return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(Text));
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
                base.BackgroundColor = value;
            }
        }
    }
}
