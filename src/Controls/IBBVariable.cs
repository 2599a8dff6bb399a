namespace FenriZa.Controls
{
	/// <summary>
	/// A control whose Value is sent back to the server as a return field.
	/// </summary>
	public interface IBBVariable
	{
		string Value { get; }
	}
}
