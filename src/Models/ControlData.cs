using System;
using System.Collections.Generic;
using FenriZa.Messages;

namespace FenriZa.Models
{
	/// <summary>
	/// Control data of a screen layout.
	/// </summary>
	public class ControlData
	{
		/// <summary>
		/// Gets or sets the type of the control.
		/// </summary>
		/// <value>The type of the control.</value>
		public FenriZaControlType Type { get; set; }
		/// <summary>
		/// Column, Row, ColumnSpan and RowSpan are parsed as integers from fields 1 to 4 of the
		/// control.
		/// </summary>
		public int Column { get; set; }
		public int Row { get; set; }
		public int ColumnSpan { get; set; }
		public int RowSpan { get; set; }
		public string Text { get; set; }
		public string Action { get; set; }

		public List<string> ReturnFields { get; set; }
		public string StyleId { get; set; }
		public string Name { get; set; }
		public string ProcessId { get; set; }
		public int TabIndex { get; set; }

		/// <summary>
		/// Set only for grid controls; the first row holds plain header text and later rows hold
		/// decoded cells.
		/// </summary>
		public IList<IList<string>> Rows { get; set; }

		public List<string> ColumnHeaders { get; set; }

		public List<int> ColumnWidths { get; set; }

		/// <summary>
		/// Set during parsing when a cell in the first two rows contains "|".
		/// </summary>
		public Boolean IsIconGrid { get; set; }
	}
}
