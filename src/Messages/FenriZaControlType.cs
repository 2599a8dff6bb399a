/*
 * Names five control kinds: label, text box, button, grid and image.
 */
namespace FenriZa.Messages
{
	public enum FenriZaControlType
	{
		Label,
		TextBox,
		Button,
		Grid,
		Image
	}
}
