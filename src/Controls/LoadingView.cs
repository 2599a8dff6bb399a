using Xamarin.Forms;

namespace FenriZa.Controls
{
	/// <summary>
	/// Shown as the page content while connecting, processing or uploading.
	/// </summary>
	public class LoadingView : ContentView
	{
		readonly Label _label = new Label { TextColor = Color.White, HorizontalOptions = LayoutOptions.Center };

		public LoadingView()
		{
			Content = new StackLayout
			{
				VerticalOptions = LayoutOptions.Center,
				Children = { new ActivityIndicator { IsRunning = true, Color = Color.White }, _label }
			};
		}

		public string LoadingText
		{
			get { return _label.Text; }
			set { _label.Text = value; }
		}
	}
}
