using System.Threading.Tasks;
using FenriZa.Models;

namespace FenriZa.Services
{
	/// <summary>
	/// I business bloqs service.
	/// </summary>
	public interface IFenriZaService
	{
		Task Login();
		/// <summary>
		/// Takes the subscription information to start the session with.
		/// </summary>
		Task Initialize(SubscriptionInformation info);
		Task Disconnect();
		void TriggerTab();
	}
}
