using Xamarin.Forms;

namespace FenriZa.Controls
{
	/// <summary>
	/// Colours that skin styles set on any control.
	/// </summary>
	public interface IBBControl
	{
		Color TextColor { set; }
		Color BackgroundColor { get; set; }
	}
}
