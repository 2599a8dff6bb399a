/*
 * Turns message text into typed client messages. Parse reads the type name before the first
 * segment separator and passes the rest to the parser for device information, skin information or
 * screen layout; any other type yields a bare message with only its type. Screen layouts are
 * scanned character by character into ControlData records, with grids reading a nested cell table
 * inline. Skin information becomes keyed items of name/value pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenriZa.Messages;
using FenriZa.Models;
using System.Diagnostics;

namespace FenriZa.Services
{
	public static class ClientMessageParser
	{
		/// <summary>
		/// Parse the specified message.
		/// </summary>
		/// <param name="message">The message text.</param>
		public static IFenriZaClientMessage Parse(string message)
		{
			//Split the string in first part and remainder
			DebugHelper.Tick("Start parse");
			// The limit of 2 leaves later segment separators inside the payload for the
			// type-specific parser to split.
			var parts = message.Split(Constants.SegmentSeparator, 2);

			//Get the message type
			var messagetype = parts[0];
			var msgType = (FenriZaClientMessageType)Enum.Parse(typeof(FenriZaClientMessageType), messagetype);

			DebugHelper.Tick($"Type is {msgType}");
			switch (msgType)
			{
				// These three cases read parts[1], so their messages need a separator after the
				// type name or the index throws.
				case FenriZaClientMessageType.DeviceInformation:
					return ParseDeviceInformationMessage(parts[1]);
				case FenriZaClientMessageType.SkinInformation:
					return ParseSkinInformationMessage(parts[1]);
				case FenriZaClientMessageType.ScreenLayout:
					return ParseScreenLayoutMessage(parts[1]);
				default:
					return new FenriZaClientMessage()
					{
						Type = msgType
					};
			}
		}

		/// <summary>
		/// Parses the device information message.
		/// </summary>
		/// <returns>The device information message.</returns>
		/// <param name="payload">Payload.</param>
		static DeviceInformationMessage ParseDeviceInformationMessage(string payload)
		{
			// Field order is skin id, columns, rows: "2", "4", "6" gives SkinId 2, GridColumns 4,
			// GridRows 6; extra fields are ignored.
			var fields = payload.Split(Constants.SegmentSeparator);
			var deviceInformation = new DeviceInformation()
			{
				SkinId = int.Parse(fields[0]),
				GridColumns = int.Parse(fields[1]),
				GridRows = int.Parse(fields[2])
			};

			var message = new DeviceInformationMessage()
			{
				DeviceInformation = deviceInformation
			};

			return message;
		}

		static ScreenLayoutMessage ParseScreenLayoutMessage(string payload)
		{
			DebugHelper.Tick("Parse screenlayout");
			var message = new ScreenLayoutMessage();

			var fields = payload.Split(Constants.SegmentSeparator);

			message.ScreenType = fields[0];
			message.Controls = ParseControlData(fields[1]);

			return message;
		}

		/// <summary>
		/// ListItemSeparator ends a control and ListItemContentSeparator ends a field; i is the
		/// field index within the current control and start is where that field began. An empty
		/// payload returns an empty list.
		/// </summary>
		static List<ControlData> ParseControlData(string payload)
		{
			DebugHelper.Tick("Parse controldata");

			var data = new List<ControlData>();

			var controlData = new ControlData();
			var i = 0;
			var start = 0;

			for (int j = 0; j < payload.Length; j++)
			{
				if (payload[j] == Constants.ListItemContentSeparator[0] || payload[j] == Constants.ListItemSeparator[0])
				{
					var part = payload.Substring(start, j - start);


					FillControlData(controlData, i, part);

					start = j + 1;
					i++;
					//Special case for grids
					if (i == 12 && controlData.Type == FenriZaControlType.Grid)
					{
						// With fields 0 to 11 stored and Type set by field 0, a grid's field 12 is
						// a cell table read here. Cells end at ContentSeparator or
						// NestedListSeparator, rows at NestedListSeparator, and the table at the
						// next ListItemContentSeparator, which must be present since the inner
						// loop has no length check.
						Console.WriteLine("Processing Grid Controls");
						//Move to first item
						j = j + 1;

						//Base column size

						var columnSpan = 0;
						IList<string> row = new List<string>();
						IList<IList<string>> grid = new List<IList<string>>();

						var rowStart = start;

						//Read each cell
						while (payload[j] != Constants.ListItemContentSeparator[0])
						{
							DebugHelper.Tick("Start parse grid");
							if (payload[j] == Constants.ContentSeparator[0] || payload[j] == Constants.NestedListSeparator[0])
							{
								//Add cell to columns
								if (grid.Count == 0)
								{
									// Only first-row cells are counted: a three-cell header gives
									// columnSpan 3, which serves only as the capacity of later row
									// lists.
									columnSpan++;
								}

								// The first row stays plain text; cells of later rows are Base64
								// decoded as UTF-8, and invalid Base64 throws FormatException.
								var cellvalue = payload.Substring(rowStart, j - rowStart);
								//Check if the cell needs to be decoded (not on first rows but on inner columns)
								var item = grid.Count == 0 ? cellvalue : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(cellvalue));
								// A '|' in any cell of the first two rows marks an icon grid, and
								// the flag is never cleared.
								if (grid.Count < 2 && !controlData.IsIconGrid)
								{
									if (item.Contains("|"))
									{
										controlData.IsIconGrid = true;
									}
								}
								row.Add(item);
								rowStart = j + 1;
							}

							//Add the row to the columns
							if (payload[j] == Constants.NestedListSeparator[0])
							{
								grid.Add(row);
								row = new List<string>(columnSpan);
							}
							DebugHelper.Tick("End parse grid");

							j++;
						}
						DebugHelper.Tick("Start building");
						//Add the last item
						var last = payload.Substring(rowStart, j - rowStart);
						// The last cell, before the terminating ListItemContentSeparator, is added
						// and decoded by the same rule, and its row is closed.
						row.Add(grid.Count == 0 ? last : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(last)));
						grid.Add(row);

						controlData.Rows = grid;

						// The table counts as field 12, so the next field is stored as index 13.
						start = j + 1;
						i++;
						DebugHelper.Tick("End building");
					}
				}

				if (payload[j] == Constants.ListItemSeparator[0])
				{
					data.Add(controlData);
					controlData = new ControlData();

					i = 0;
				}

				//Add the final item
				if (j + 1 == payload.Length)
				{
					var part = payload.Substring(start);
					FillControlData(controlData, i, part);
					data.Add(controlData);
				}

			}
			DebugHelper.Tick("Complete grid parse");
			return data;
		}

		/// <summary>
		/// Sets the property for a field index; index 12, the grid table, and indexes above 14 are
		/// ignored.
		/// </summary>
		static void FillControlData(ControlData cd, int index, string value)
		{
			switch (index)
			{
				case 0: //Type
					cd.Type = (FenriZaControlType)Enum.Parse(typeof(FenriZaControlType), value);
					break;
				case 1: //Column
					cd.Column = int.Parse(value);
					break;
				case 2: //Row
					cd.Row = int.Parse(value);
					break;
				case 3: //ColumnSpan
					cd.ColumnSpan = int.Parse(value);
					break;
				case 4: //RowSpan
					cd.RowSpan = int.Parse(value);
					break;
				case 5: //Text
					cd.Text = Encoding.UTF8.GetString(Convert.FromBase64String(value));
					break;
				case 6: //Action
					cd.Action = value;
					break;
				case 7: //Return fields
					// An empty field gives an empty list instead of Split's single empty string.
					cd.ReturnFields = string.IsNullOrEmpty(value) ? new List<string>() : value.Split(Constants.NestedListSeparator).ToList();
					break;
				case 8: //Style ID
					cd.StyleId = value;
					break;
				case 9: //Name 
					cd.Name = value;
					break;
				case 10: //Process Id
					cd.ProcessId = value;
					break;
				case 11:
					cd.TabIndex = int.Parse(value);
					break;
				//Skipping one 12
				case 13:
					//Info for grids and image server
					if (cd.Type == FenriZaControlType.Grid || cd.Type == FenriZaControlType.Image)
					{
						cd.ColumnHeaders = value.Split(Constants.NestedListSeparator).ToList();
					}
					break;
				case 14:
					if (cd.Type == FenriZaControlType.Grid)
					{
						// Each width must parse as an int; for example "100" and "50" give [100,
						// 50].
						cd.ColumnWidths = value.Split(Constants.NestedListSeparator).Select(x => int.Parse(x)).ToList();
					}
					break;
			}
		}

		/// <summary>
		/// Reads a whole string as a cell table by the same rules as the inline grid reader in
		/// ParseControlData, except that the end of the string closes the last cell and row; an
		/// empty string gives an empty grid.
		/// </summary>
		static IList<IList<string>> ParseGrid(string textToProcess)
		{
			//Base columns
			var columnsize = 0;

			IList<string> row = new List<string>();
			IList<IList<string>> grid = new List<IList<string>>();

			var start = 0;

			for (int i = 0; i < textToProcess.Length; i++)
			{
				//End of a cell
				if (textToProcess[i] == Constants.ContentSeparator[0] || textToProcess[i] == Constants.NestedListSeparator[0])
				{
					//Add cell to columns
					if (grid.Count == 0)
					{
						columnsize++;
					}

					var itemvalue = textToProcess.Substring(start, i - start);
					row.Add(grid.Count == 0 ? itemvalue : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(itemvalue)));
					start = i + 1;
				}

				//Add the row to the grid
				if (textToProcess[i] == Constants.NestedListSeparator[0])
				{
					grid.Add(row);
					row = new List<string>(columnsize);
				}

				//Add the final item
				if (i + 1 == textToProcess.Length)
				{
					var itemvalue = textToProcess.Substring(start);
					row.Add(grid.Count == 0 ? itemvalue : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(itemvalue)));
					grid.Add(row);
				}
			}

			return grid;
		}

		static SkinInformationMessage ParseSkinInformationMessage(string payload)
		{
			var message = new SkinInformationMessage();

			message.SkinInformation = ParseSkinInformation(payload, true);

			return message;
		}

		/// <summary>
		/// Each item is an id, a ContentSeparator, then pairs where ListItemContentSeparator ends a
		/// key and ListItemSeparator ends a value; a SegmentSeparator or the end of the text closes
		/// the item. For example, id "5" with bg/red and fg/blue yields Id "5" and Values {bg: red,
		/// fg: blue}. With saveSetting the raw text is stored before parsing.
		/// </summary>
		public static SkinInformation ParseSkinInformation(string payload, bool saveSetting = true)
		{
			if (saveSetting)
			{
				Settings.SkinInformation = payload;
			}

			var info = new SkinInformation();
			info.Items = new List<SkinInfoItem>();

			var infoItem = new SkinInfoItem();
			infoItem.Values = new Dictionary<string, string>();
			var start = 0;
			var key = string.Empty;

			for (int i = 0; i < payload.Length; i++)
			{
				if (payload[i] == Constants.ContentSeparator[0])
				{
					infoItem.Id = payload.Substring(start, i - start);
					start = i + 1;

					while (payload[i] != Constants.SegmentSeparator[0])
					{
						//individual typevalues
						if (payload[i] == Constants.ListItemContentSeparator[0])
						{
							key = payload.Substring(start, i - start);
							start = i + 1;
						}
						else if (payload[i] == Constants.ListItemSeparator[0])
						{
							var value = payload.Substring(start, i - start);

							// A repeated key within one item makes Dictionary.Add throw
							// ArgumentException.
							infoItem.Values.Add(key, value);

							start = i + 1;
						}

						i++;

						if (i == payload.Length)
							break;
					}
					var finalvalue = payload.Substring(start, i - start);

					infoItem.Values.Add(key, finalvalue);

					start = i + 1;
				}

				// A segment separator reached before any ContentSeparator adds an item with a null
				// Id and no values; a trailing separator adds no empty item because the loop then
				// ends.
				if (i == payload.Length || payload[i] == Constants.SegmentSeparator[0])
				{
					info.Items.Add(infoItem);
					infoItem = new SkinInfoItem();

					infoItem.Values = new Dictionary<string, string>();
				}
			}

			return info;
		}

		
	}
}
