/*
 * Names each kind of client message, such as subscription requests, layouts, heartbeats and
 * errors.
 */
namespace FenriZa.Messages
{
	/// <summary>
	/// FenriZa client message.
	/// </summary>
	public enum FenriZaClientMessageType
	{
		RequestSubscriptionInformation,
		InvalidSubscriptionInformation,
		DeviceInformation,
		SkinInformation,
		ScreenLayout,
		Heartbeat,
		ErrorMessage
	}
}
