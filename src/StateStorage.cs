/*
 * Keeps process-wide static state: a lazily parsed skin, a restart flag, and a localization
 * service created on first use.
 */
using FenriZa.Models;
using FenriZa.Services;
using Xamarin.Forms;

namespace FenriZa
{
	/// <summary>
	/// Helper class to hold persistent state
	/// </summary>
	public static class StateStorage
	{
		private static SkinInformation _skinInfo;
		private static bool _noRestart;

		private static ILocalizationService _localizationService;

		public static SkinInformation SkinInformation
		{
			get
			{
				// The skin is parsed once from the stored text and then cached, with the stored id
				// overriding the parsed one; later changes to Settings.SkinInformation are not
				// seen while the cache is set.
				if (_skinInfo == null)
				{
					_skinInfo = ClientMessageParser.ParseSkinInformation(Settings.SkinInformation, false);
					_skinInfo.Id = Settings.SkinId;
				}
				return _skinInfo;
			}
			set
			{
				// Only the id is persisted; a null value throws here before the cache changes.
				Settings.SkinId = value.Id;
				_skinInfo = value;
			}
		}

		public static bool NoRestart { get { return _noRestart; } set { _noRestart = value; } }

		public static ILocalizationService LocalizationService
		{
			get
			{
				if (_localizationService == null)
				{
					_localizationService = new LocalizationService();
				}
				return _localizationService;
			}
		}
	}
}
