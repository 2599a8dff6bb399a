using System;
using System.Threading.Tasks;
using FenriZa.Helpers;
using FenriZa.Services;
using Plugin.Settings;
using Xamarin.Forms;
using FenriZa.Views;

namespace FenriZa
{
	public partial class App : Application
	{
		/// <summary>
		/// Static so any page can push onto or pop from the single navigation stack built in the
		/// constructor.
		/// </summary>
		public static BBNavigationPage Navigation;

		public App ()
		{
			InitializeComponent();
			Navigation = new BBNavigationPage();
			// Have to push a page to make this work
			Navigation.PushAsync(new ContentPage());
			// MainPage is assigned only after the placeholder push, so the navigation page never
			// starts with an empty stack.
			Application.Current.MainPage = Navigation;
		}

		protected override void OnStart ()
		{
			// Handle when your app starts
			base.OnStart();
			// With AutoLogin on, the start opens MainPage, which logs in; else the configuration page.
			Page page = Settings.AutoLogin ? (Page)new MainPage() : new ConfigPage();
			Navigation.PushAsync(page);
		}

		// Internal so I can call it from ConfigPage
		internal async Task Restart(bool auto)
		{
			// Without auto this reruns the launch path (OnStart); with auto it
			// pushes a placeholder and then MainPage, both onto the existing stack.
			if(!auto)
			{
				OnStart();
			}
			else
			{
				await Navigation.PushAsync(new ContentPage());
				await Navigation.PushAsync(new MainPage());
			}
		}
	}
}
