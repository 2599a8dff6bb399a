/*
 * Declares the members an entry control exposes: text, font, border, length limit, placeholder
 * color, alignment, keyboard and a completion event.
 */
using System;
using Xamarin.Forms;

namespace FenriZa.Controls
{
	/// <summary>
	/// Common interface for entry components
	/// </summary>

	interface IEntry
	{
		Font Font { get; set; }
		bool HasBorder { get; set; }
		int MaxLength { get; set; }
		string Text { get; set; }
		Color PlaceholderTextColor { get; set; }
		TextAlignment XAlign { get; set; }
		Keyboard Keyboard { get; set;  }
		event EventHandler Completed;
	}
}
