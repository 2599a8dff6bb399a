using System.Collections.Generic;

namespace FenriZa.Models
{
	/// <summary>
	/// Skin info item.
	/// </summary>
	public class SkinInfoItem
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }
		/// <summary>
		/// Gets or sets the values.
		/// </summary>
		/// <value>The values.</value>
		public Dictionary<string, string> Values { get; set; }
	}
}
