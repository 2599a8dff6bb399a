/*
 * Reads the device position through the geolocator from the DependencyService. If the first fix is
 * less accurate than asked for, it tries once more and keeps the better fix. The result can also
 * be formatted as a "latitude;longitude:accuracy" string, which GPSBBEntry shows.
 */
using System;
using XLabs.Platform.Services.Geolocation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace FenriZa.Services
{
    public class LocalizationService : ILocalizationService
    {
        IGeolocator _geolocator;

        /// <summary>
        /// Passed as the timeout to each GetPositionAsync call.
        /// </summary>
        const int gpsTimeout = 10000;

        public LocalizationService()
        {

        }
            
        /// <summary>
        /// Runs on every GetPosition call, so the geolocator is fetched afresh each time.
        /// </summary>
        void Setup()
        {
            _geolocator = DependencyService.Get<IGeolocator>();
        }

        public async Task<Position> GetPosition(double accuracy)
        {
            Setup();

            // Set to passed-in precision
            _geolocator.DesiredAccuracy = accuracy;

            Position position;
            // Get the position based off of acceptable accuracy
            position = await _geolocator.GetPositionAsync(gpsTimeout);
            // Only a fix worse than the requested accuracy triggers a second read. With a
            // requested accuracy of 1, a first fix of 15 and a second of 8, the second is
            // returned; if the second is 20, the first is kept.
            if (position.Accuracy > accuracy)
            {
                Position secondPosition;
                secondPosition = await _geolocator.GetPositionAsync(gpsTimeout);
                if (secondPosition.Accuracy < position.Accuracy)
                {
                    position = secondPosition;
                }
            }
            return position;
        }

        public async Task<string> GetPositionString(double accuracy)
        {
            var location = await GetPosition(accuracy);

            // Format is "latitude;longitude:accuracy", for example "52.1;4.3:5", in any culture.
            return FormattableString.Invariant($"{location.Latitude};{location.Longitude}:{location.Accuracy}");
        }
    }
}
