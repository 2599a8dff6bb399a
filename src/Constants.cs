/*
 * Single-character separators, kept as char arrays so they can be passed straight to string.Split.
 */
namespace FenriZa
{
	public static class Constants
	{
		public static char[] SegmentSeparator = new[] {'|'};
		public static char[] ContentSeparator = new[] {'^'};
		public static char[] ListItemSeparator = new[] {'`'};
		public static char[] ListItemContentSeparator = new[] {'~'};
		public static char[] NestedListSeparator = new[] {'#'};
		/// <summary>
		/// Holds two characters, so Split breaks on either bracket.
		/// </summary>
		public static char[] IconSeparator = new[] {'[', ']'};
	}
}
