// Stand-in for the Mac's location service behind XLabs' IGeolocator, a device these machines lack:
// each reading is taken from FENRIZA_GPS_POSITION, "latitude,longitude,accuracy".
using System;
using System.Globalization;
using System.Threading.Tasks;
using XLabs.Platform.Services.Geolocation;

namespace Xamarin.Forms.Platform.MacOS
{
    public class Geolocator : IGeolocator
    {
        public double DesiredAccuracy { get; set; }

        /// <summary>
        /// The timeout and DesiredAccuracy are ignored, and the answer is immediate instead of
        /// waiting up to the timeout for a fix.
        /// </summary>
        public Task<Position> GetPositionAsync(int timeout)
        {
            var fix = (Environment.GetEnvironmentVariable("FENRIZA_GPS_POSITION") ?? string.Empty).Split(',');
            if (fix.Length != 3
                || !double.TryParse(fix[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(fix[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                || !double.TryParse(fix[2], NumberStyles.Float, CultureInfo.InvariantCulture, out var accuracy))
            {
                return Task.FromException<Position>(new TimeoutException("No location fix"));
            }
            return Task.FromResult(new Position { Latitude = latitude, Longitude = longitude, Accuracy = accuracy });
        }
    }
}
