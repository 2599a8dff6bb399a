/*
 * Builds the page from its XAML and binds it to a new ConfigViewModel.
 */
using Xamarin.Forms;

using FenriZa.ViewModels;

namespace FenriZa.Views
{
	public sealed partial class ConfigPage : ContentPage
	{
		public ConfigPage()
		{
			InitializeComponent();
			BindingContext = new ConfigViewModel();
		}
	}
}
