namespace FenriZa.Messages
{
	/// <summary>
	/// I business bloqs server message.
	/// </summary>
	public interface IFenriZaServerMessage
	{
		FenriZaServerMessageType Type { get; }
		/// <summary>
		/// Gives the message text; Type tells how to read it.
		/// </summary>
		string GetMessage();
	}
}
