/*
 * Backs the configuration page. Each field starts as a copy of the value stored in Settings when
 * the view model is created, and the bound properties edit only these copies. The Login command
 * writes them all back to Settings before opening the main page, so edits are lost unless Login
 * runs.
 */
using System.Windows.Input;
using FenriZa.Helpers;
using FenriZa.Models;
using FenriZa.Services;
using FenriZa.Views;
using Xamarin.Forms;

namespace FenriZa.ViewModels
{
	public class ConfigViewModel  : BaseViewModel
	{
		IFenriZaService fenriZaService = DependencyService.Get<IFenriZaService>();

		/// <summary>
		/// These are read once at construction; later changes to Settings are not reflected here.
		/// </summary>
		string hostName = Settings.HostName;
		string port = Settings.Port;
		string deviceType = Settings.DeviceType;
		string deviceId = Settings.DeviceId;
		string imageServer = Settings.ImageServer;

		bool showKeyboard = Settings.AutoShowKeyboard;
		bool autoLogin = Settings.AutoLogin;
		bool useCamera = Settings.UseBarcode;

		int screenHeight = Settings.ScreenHeight;
		int screenWidth = Settings.ScreenWidth;

		public ConfigViewModel()
		{
			Title = "Configuration";

			LoginCommand = new Command(() => Login());
		}


		/// <summary>
		/// Login only saves and navigates and makes no service call itself. ShowKeyboard is stored
		/// as AutoShowKeyboard and UseCamera as UseBarcode.
		/// </summary>
		void Login()
		{
			//Save the settings 
			Settings.HostName = HostName;
			Settings.Port = Port;
			Settings.DeviceType = DeviceType;
			Settings.DeviceId = DeviceId;
			Settings.ImageServer = ImageServer;

			Settings.AutoLogin = AutoLogin;
			Settings.AutoShowKeyboard = ShowKeyboard;
			Settings.UseBarcode = UseCamera;

			Settings.ScreenHeight = ScreenHeight;
			Settings.ScreenWidth = ScreenWidth;


			// The push is not awaited, so Login returns before navigation finishes.
			App.Navigation.PushAsync(new MainPage());
		}

		//Network Settings

		public ICommand LoginCommand { get; }

		public string HostName { get { return hostName; } set { SetProperty(ref hostName, value); } }
		public string Port { get { return port; } set { SetProperty(ref port, value); } }
		public string DeviceType { get { return deviceType; } set { SetProperty(ref deviceType, value); } }
		public string DeviceId { get { return deviceId; } set { SetProperty(ref deviceId, value); } }
		public string ImageServer { get { return imageServer; } set { SetProperty(ref imageServer, value); } }

		public bool ShowKeyboard { get { return showKeyboard; } set { SetProperty(ref showKeyboard, value); } }
		public bool AutoLogin { get { return autoLogin; } set { SetProperty(ref autoLogin, value); } }
		public bool UseCamera { get { return useCamera; } set { SetProperty(ref useCamera, value); } }

		public int ScreenHeight { get { return screenHeight; } set { SetProperty(ref screenHeight, value); } }
		public int ScreenWidth { get { return screenWidth; } set { SetProperty(ref screenWidth, value); } }

	}
}
