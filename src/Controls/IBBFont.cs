using Xamarin.Forms;

namespace FenriZa.Controls
{
	/// <summary>
	/// Font settings that skin styles set on controls that draw text.
	/// </summary>
	public interface IBBFont
	{
		double FontSize { set; }
		FontAttributes FontAttributes { set; }
	}
}
