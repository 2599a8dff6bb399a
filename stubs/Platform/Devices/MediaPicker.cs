// Stand-in for the Mac's camera behind XLabs' IMediaPicker, a device these machines lack: the photo
// taken is the file named by FENRIZA_CAMERA_IMAGE.
using System;
using System.IO;
using System.Threading.Tasks;
using XLabs.Platform.Services.Media;

namespace Xamarin.Forms.Platform.MacOS
{
    public class MediaPicker : IMediaPicker
    {
        public Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options)
        {
            var path = Environment.GetEnvironmentVariable("FENRIZA_CAMERA_IMAGE");
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return Task.FromException<MediaFile>(new IOException("No camera image"));
            return Task.FromResult(new MediaFile(File.OpenRead(path)));
        }
    }
}
