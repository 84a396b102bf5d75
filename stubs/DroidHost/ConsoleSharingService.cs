// Part of DroidHost, the stand-in for the Android platform: sharing, which 002's SharingService
// does with an Android share intent, printed on the console with where the file is, and the
// share's return to the screen. The chart image of a shared graph belongs to the chart control,
// which is not here.
using System.IO;
using System.Threading.Tasks;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.DroidHost
{
    /// <summary>
    /// Prints what would be shared.
    /// </summary>
    public class ConsoleSharingService : ISharingService
    {
        private readonly ConsolePresenter _presenter;

        public ConsoleSharingService(ConsolePresenter presenter)
        {
            _presenter = presenter;
        }

        public Task SendGraph(SharedFile fileToShare)
        {
            Share("graph " + fileToShare.Name + " (its image is drawn by the chart control, not available here)", fileToShare);
            return Task.CompletedTask;
        }

        public Task SendFile(SharedFile fileToShare)
        {
            Share("file " + Path.GetFullPath(fileToShare.FileName), fileToShare);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The share covers the screen and returns to it once the call has gone back to the app;
        /// a share of readings then reaches DeviceExportViewModel.SharingComplete, as
        /// DeviceExportView.OnActivityResult passes it on.
        /// </summary>
        private async void Share(string what, SharedFile fileToShare)
        {
            var sharedFrom = _presenter.Top;
            _presenter.Write("[share] " + what);
            _presenter.Write("  " + fileToShare.ExportWith + " | " + fileToShare.MimeType + " | " + fileToShare.Subject + " | " + fileToShare.Body);
            _presenter.PauseTop();
            await Task.Yield();

            var export = sharedFrom as DeviceExportViewModel;
            var complete = fileToShare.ActionCode == AppConfiguration.ShareActionCode.ShareReadings && export != null
                ? export.SharingComplete()
                : Task.CompletedTask;
            _presenter.ResumeTop();
            await complete;
        }
    }
}
