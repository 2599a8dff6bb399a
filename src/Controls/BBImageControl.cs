/*
 * Shows a button labelled from the binding context's Text with a preview image below it, and takes
 * a camera photo when the button is clicked. The photo comes from whichever IMediaPicker
 * DependencyService returns; its stream is copied into ImageFile and the preview is pointed at
 * those bytes. Any failure, from the picker or the copy, becomes an alert on the navigation page
 * given to the constructor. Type, Styling and FileName are only stored here. The IBBControl
 * colours go to the button only.
 */
using System;
using System.IO;
using XLabs.Platform.Services.Media;
using Xamarin.Forms;

namespace FenriZa.Controls
{
    /// <summary>
    /// A button showing the control's text that takes an image from the device's camera, and a
    /// preview of the image taken. ImageFile holds its bytes for the upload.
    /// </summary>
    public class BBImageControl : StackLayout, IBBControl
    {
        readonly NavigationPage _navigation;
        readonly Button _button = new Button();
        readonly Image _preview = new Image();

        public BBImageControl(NavigationPage navigation)
        {
            _navigation = navigation;
            _button.SetBinding(Button.TextProperty, "Text");
            // The handler is an async lambda that nothing awaits, so TakeImage catches every
            // exception itself; one left uncaught would have no caller to reach.
            _button.Clicked += async (sender, e) => await TakeImage();
            Children.Add(_button);
            Children.Add(_preview);
        }

        public ImageType Type { get; set; }

        public string Styling { get; set; }

        public string FileName { get; set; }

        public byte[] ImageFile { get; private set; }

        async System.Threading.Tasks.Task TakeImage()
        {
            try
            {
                var file = await DependencyService.Get<IMediaPicker>().TakePhotoAsync(new CameraMediaStorageOptions());
                using (var memory = new MemoryStream())
                {
                    await file.Source.CopyToAsync(memory);
                    // ImageFile is set only after the whole stream is copied, so a failed capture
                    // keeps the previous photo's bytes.
                    ImageFile = memory.ToArray();
                }
                var image = ImageFile;
                // The factory opens a new MemoryStream each time the source is read, so the
                // preview can be loaded more than once from the same bytes.
                _preview.Source = ImageSource.FromStream(() => new MemoryStream(image));
            }
            catch (Exception ex)
            {
                // The alert shows the exception's message, such as "No camera image" from a picker
                // with no photo.
                await _navigation.DisplayAlert("Error", ex.Message, "OK");
            }
        }

        Color IBBControl.TextColor
        {
            set
            {
                _button.TextColor = value;
            }
        }

        Color IBBControl.BackgroundColor
        {
            get
            {
                return _button.BackgroundColor;
            }
            set
            {
                _button.BackgroundColor = value;
            }
        }
    }
}
