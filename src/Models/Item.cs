using FenriZa.Helpers;

namespace FenriZa.Models
{
	/// <summary>
	/// Item inherits the GUID Id from BaseDataObject; Text and Description start empty and notify
	/// bindings when changed.
	/// </summary>
	public class Item : BaseDataObject
	{

		/// <summary>
		/// Gets or sets the text.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get { return text; }
			set { SetProperty(ref text, value); }
		}

		/// <summary>
		/// The text.
		/// </summary>
		string text = string.Empty;

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description
		{
			get { return description; }
			set { SetProperty(ref description, value); }
		}

		/// <summary>
		/// The description.
		/// </summary>
		string description = string.Empty;
	}
}
