namespace FenriZa.Messages
{
	/// <summary>
	/// I business bloqs client message.
	/// </summary>
	public interface IFenriZaClientMessage
	{
		/// <summary>
		/// Tells the receiver which kind of client message this is.
		/// </summary>
		FenriZaClientMessageType Type { get; }
	}
}
