using System;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.ViewModels
{
	public class UpgradeViewModel : BaseViewModel
	{
		private readonly IUpgradeAppVersionService _upgradeService;

		// Make sure the browser loading indicator is displayed at least 1.5 seconds
		// it is annoying when it flashes on the screen
		private const int MinDisplayTimeInMilliseconds = 1500;
		private readonly DateTime _startTime = DateTime.Now;

		public UpgradeViewModel(IUpgradeAppVersionService upgradeService)
        {
			_upgradeService = upgradeService;
		}

		public override async void Start()
		{
			base.Start();

			await _upgradeService.ProcessUpgrade();

			await WaitForMinDisplayTime();

			ShowViewModel<EulaViewModel>();
		}

		/// <summary>
		/// Artificially wait around to ensure HTML Browser is displayed at least 1.5 seconds
		/// </summary>
		/// <returns></returns>
		private async Task WaitForMinDisplayTime()
		{
			// Measured from construction, so the time spent in the upgrade counts toward the
			// minimum. If the upgrade took 400 ms, the wait is 1100 ms.
			var processTime = DateTime.Now - _startTime;
			var delay = MinDisplayTimeInMilliseconds - processTime.TotalMilliseconds;
			// Nothing waits once the upgrade has already taken 1.5 seconds or more.
			if (delay > 0)
			{
				await Task.Delay(Convert.ToInt32(Math.Round(delay)));
			}
		}
	}
}
