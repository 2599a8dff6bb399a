using System.Collections.Generic;

namespace FenriZa.Models
{
	/// <summary>
	/// Skin information.
	/// </summary>
	public class SkinInformation
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public int Id { get; set; }
		/// <summary>
		/// Gets or sets the items.
		/// </summary>
		/// <value>The items.</value>
		public List<SkinInfoItem> Items { get; set; }
	}
}
