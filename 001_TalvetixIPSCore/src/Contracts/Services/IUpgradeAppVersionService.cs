/*
 * Declares a check for whether an upgrade is needed and an asynchronous step that processes it.
 */
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Contracts.Services
{
	public interface IUpgradeAppVersionService
	{
		bool IsUpgradeRequired();

		Task ProcessUpgrade();
	}
}
