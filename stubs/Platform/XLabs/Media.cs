// Stand-in for XLabs.Platform's media types, which are not served: only the members that the client
// calls. The camera behind IMediaPicker is registered by the host stand-in.
using System.IO;
using System.Threading.Tasks;

namespace XLabs.Platform.Services.Media
{
    public interface IMediaPicker
    {
        Task<MediaFile> TakePhotoAsync(CameraMediaStorageOptions options);
    }

    public class CameraMediaStorageOptions
    {
    }

    public class MediaFile
    {
        public MediaFile(Stream source)
        {
            Source = source;
        }

        public Stream Source { get; }
    }
}
