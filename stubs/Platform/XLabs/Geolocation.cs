// Stand-in for XLabs.Platform's geolocation types, which are not served: only the members that the
// client calls. The device behind IGeolocator is registered by the host stand-in.
using System.Threading.Tasks;

namespace XLabs.Platform.Services.Geolocation
{
    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        Task<Position> GetPositionAsync(int timeout);
    }

    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Accuracy { get; set; }
    }
}
