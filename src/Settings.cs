/*
 * Each property reads its value from the platform settings store, falling back to a fixed default
 * when the key was never stored. Each setter persists the new value at once under the same key.
 * Nothing caches the values here, so every read goes to the store.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace FenriZa
{
	/// <summary>
	/// This is the Settings static class that can be used in your Core solution or in any
	/// of your client applications. All settings are laid out the same exact way with getters
	/// and setters. 
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// Each key constant pairs with the default below it, and both the getter and the setter of
		/// a property must use the same key; otherwise reads would keep returning the default.
		/// </summary>
		const string HostNameKey = "HostName";
		static readonly string HostNameDefault = "dev01.appserver.example";
		const string PortKey = "Port";
		/// <summary>
		/// The port is stored as text, for example "17178", so any caller that needs a number must
		/// parse it.
		/// </summary>
		static readonly string PortDefault = "17178";
		const string DeviceTypeKey = "DeviceType";
		static readonly string DeviceTypeDefault = "android5p";
		const string DeviceIdKey = "DeviceId";
		static readonly string DeviceIdDefault = "phone1";
		const string AutoLoginKey = "AutoLogin";
		/// <summary>
		/// All three flags start as false until the user stores a value.
		/// </summary>
		static readonly bool AutoLoginDefault = false;
		const string BarcodeKey = "UseBarcode";
		static readonly bool BarcodeDefault = false;
		const string AutoShowKeyboardKey = "AutoShowKeyboard";
		static readonly bool AutoShowKeyboardDefault = false;
		const string SkinInformationKey = "SkinInformation";
		/// <summary>
		/// The skin text starts empty; StateStorage parses it with ClientMessageParser on first
		/// use.
		/// </summary>
		static readonly string SkinInformationDefault = string.Empty;
		const string SkinIdKey = "SkinID";
		/// <summary>
		/// The default of -1 is returned until a skin id is stored.
		/// </summary>
		static readonly int SkinIdDefault = -1;
		const string ImageServerKey = "ImageServer";
		static readonly string ImageServerDefault = "http://203.0.113.4:1234";
		/// <summary>
		/// Unlike the other keys, these two are public, so code outside this class can use the key
		/// names directly.
		/// </summary>
		public const string ScreenWidthKey = "ScreenWidth";
		static readonly int ScreenWidthDefault = 480;
		public const string ScreenHeightKey = "ScreenHeight";
		static readonly int ScreenHeightDefault = 640;

		public static string HostName
		{
			// A read never writes to the store, so changing a default only affects installs that
			// never saved this key.
			get { return CrossSettings.Current.GetValueOrDefault<string>(HostNameKey, HostNameDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(HostNameKey, value); }
		}

		public static string Port
		{
			get { return CrossSettings.Current.GetValueOrDefault<string>(PortKey, PortDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(PortKey, value); }
		}

		public static string DeviceType
		{
			get { return CrossSettings.Current.GetValueOrDefault<string>(DeviceTypeKey, DeviceTypeDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(DeviceTypeKey, value); }
		}

		public static string DeviceId
		{
			get { return CrossSettings.Current.GetValueOrDefault<string>(DeviceIdKey, DeviceIdDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(DeviceIdKey, value); }
		}

		public static bool AutoLogin
		{
			// App.OnStart reads this flag to choose the first page: MainPage when true, ConfigPage
			// when false.
			get { return CrossSettings.Current.GetValueOrDefault<bool>(AutoLoginKey, AutoLoginDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(AutoLoginKey, value); }
		}

		public static bool AutoShowKeyboard
		{
			get { return CrossSettings.Current.GetValueOrDefault<bool>(AutoShowKeyboardKey, AutoShowKeyboardDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(AutoShowKeyboardKey, value); }
		}

		public static bool UseBarcode
		{
			get { return CrossSettings.Current.GetValueOrDefault<bool>(BarcodeKey, BarcodeDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(BarcodeKey, value); }
		}

		public static string SkinInformation
		{
			get { return CrossSettings.Current.GetValueOrDefault<string>(SkinInformationKey, SkinInformationDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(SkinInformationKey, value); }
		}

		public static int SkinId
		{
			// StateStorage writes this id whenever a skin is assigned, and copies it onto the
			// parsed skin on first read.
			get { return CrossSettings.Current.GetValueOrDefault<int>(SkinIdKey, SkinIdDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(SkinIdKey, value); }
		}

		public static string ImageServer
		{
			get { return CrossSettings.Current.GetValueOrDefault<string>(ImageServerKey, ImageServerDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(ImageServerKey, value); }
		}

		public static int ScreenWidth
		{
			// Together with ScreenHeight, this defaults to a 480 by 640 size until values are
			// stored.
			get { return CrossSettings.Current.GetValueOrDefault<int>(ScreenWidthKey, ScreenWidthDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(ScreenWidthKey, value); }
		}

		public static int ScreenHeight
		{
			get { return CrossSettings.Current.GetValueOrDefault<int>(ScreenHeightKey, ScreenHeightDefault); }
			set { CrossSettings.Current.AddOrUpdateValue(ScreenHeightKey, value); }
		}
	}
}
