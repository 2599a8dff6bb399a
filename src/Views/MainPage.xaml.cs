using System.Net.Sockets;
using FenriZa.Helpers;
using FenriZa.Models;
using FenriZa.Services;
using FenriZa.ViewModels;
using Xamarin.Forms;
using AppKit;
using Foundation;

namespace FenriZa.Views
{
	public sealed partial class MainPage : ContentPage
	{
		/// <summary>
		/// Static so the static key handler can reach it; a newly built MainPage replaces the
		/// instance that handler uses.
		/// </summary>
		static MainViewModel ViewModel;
		static NSObject keyMonitor;
		public MainPage()
		{
			InitializeComponent();
			ViewModel = new MainViewModel();
			BindingContext = ViewModel;
		}

		// Can't manually call TriggerTab on Mac since hardware buttons don't exist
		// So I have a local event monitor to fire it ourselves
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// The monitor is added on every appearance and removed on disappearance, so there is
			// at most one at a time.
			keyMonitor = NSEvent.AddLocalMonitorForEventsMatchingMask(NSEventMask.KeyUp, KeyboardEventHandler);
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			NSEvent.RemoveMonitor(keyMonitor);
		}

		static NSEvent KeyboardEventHandler(NSEvent keyEvent)
		{
			// Tab and Return both move to the next field. The event is returned, not swallowed, so
			// the focused control still gets the key.
			if(keyEvent.Characters == "\t" || keyEvent.Characters == "\r")
			{
				ViewModel.TriggerTab();
			}

			return keyEvent;
		}
	}
}
