/*
 * Backs the main page: creating it logs in through the resolved IFenriZaService, and the config
 * command disconnects, pops to the root page and pushes a new configuration page.
 */
using System;
using System.Windows.Input;
using FenriZa.Helpers;
using FenriZa.Models;
using FenriZa.Services;
using FenriZa.Views;
using Xamarin.Forms;

namespace FenriZa.ViewModels
{
	public class MainViewModel : BaseViewModel
	{
		IFenriZaService fenriZaService = DependencyService.Get<IFenriZaService>();

		public MainViewModel()
		{
			Title = "FenriZa";

			ConfigCommand = new Command(() => OpenConfig());

			fenriZaService.Login();

		}



		/// <summary>
		/// Exceptions are caught here because an async void method gives callers nothing to
		/// observe.
		/// </summary>
		async void OpenConfig()
		{
			try
			{
				fenriZaService.Disconnect();

				//Force back to root
				await App.Navigation.PopToRootAsync();
				
				await App.Navigation.PushAsync(new ConfigPage());
			}
			catch (Exception)
			{

			}
		}

		public void TriggerTab()
		{
			fenriZaService.TriggerTab();
		}

		public ICommand ConfigCommand { get; }

	}
}
