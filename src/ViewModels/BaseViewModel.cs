using FenriZa.Helpers;

namespace FenriZa.ViewModels
{
	/// <summary>
	/// Base view model.
	/// </summary>
	public class BaseViewModel : ObservableObject
	{
		/// <summary>
		/// Gets or sets the title.
		/// </summary>
		/// <value>The title.</value>
		public string Title
		{
			get { return title; }
			set { SetProperty(ref title, value); }
		}

		/// <summary>
		/// The title.
		/// </summary>
		string title = string.Empty;

		/// <summary>
		/// IsBusy starts false; SetProperty notifies bound views when it changes.
		/// </summary>
		bool isBusy = false;
		public bool IsBusy
		{
			get { return isBusy; }
			set { SetProperty(ref isBusy, value); }
		}

		/// <summary>
		/// What the configuration page's Login button binds its IsEnabled to.
		/// </summary>
		public bool IsNotBusy => !IsBusy;
	}
}
