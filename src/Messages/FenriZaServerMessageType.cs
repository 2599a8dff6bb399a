namespace FenriZa.Messages
{
	/// <summary>
	/// FenriZa server message.
	/// </summary>
	public enum FenriZaServerMessageType
	{
		/// <summary>
		/// Kinds of message the server sends; a server message reports one through its Type.
		/// </summary>
		SubscriptionInformation,
		StartProcess,
		RequestSkinInformation,
		ScreenLayoutConfirm,
		Heartbeat
	}
}
