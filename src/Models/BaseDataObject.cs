using System;
using FenriZa.Helpers;

namespace FenriZa.Models
{
	/// <summary>
	/// Base data object.
	/// </summary>
	public class BaseDataObject : ObservableObject
	{
		/// <summary>
		/// Each instance gets a fresh GUID string as Id; CreatedAt and UpdatedAt stay at their
		/// default values unless a caller sets them.
		/// </summary>
		public BaseDataObject()
		{
			Id = Guid.NewGuid().ToString();
		}

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string Id { get; set; }

		/// <summary>
		/// Gets or sets the created at.
		/// </summary>
		/// <value>The created at.</value>
		public DateTimeOffset CreatedAt { get; set; }
		/// <summary>
		/// Gets or sets the updated at.
		/// </summary>
		/// <value>The updated at.</value>
		public DateTimeOffset UpdatedAt { get; set; }
		/// <summary>
		/// Gets or sets the azure version.
		/// </summary>
		/// <value>The azure version.</value>
		public string AzureVersion { get; set; }
	}
}
