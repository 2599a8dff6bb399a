/*
 * Declares two asynchronous position lookups, one returning a Position and one a string, each
 * given an accuracy value.
 */
using System.Threading.Tasks;
using XLabs.Platform.Services.Geolocation;

namespace FenriZa.Services
{
	/// <summary>
	/// I localization service.
	/// </summary>
	public interface ILocalizationService
	{
		Task<Position> GetPosition(double accuracy);
		Task<string> GetPositionString(double accuracy);
	}
}
