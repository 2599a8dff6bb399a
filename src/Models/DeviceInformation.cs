/*
 * Skin id and grid size parsed from a device information message.
 */
namespace FenriZa.Models
{
	/// <summary>
	/// Device information.
	/// </summary>
	public class DeviceInformation
	{
		public int SkinId { get; set; }
		public int GridRows { get; set; }
		public int GridColumns { get; set; }
	}
}
