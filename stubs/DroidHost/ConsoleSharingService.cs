// Part of DroidHost, the stand-in for the Android platform: sharing, which 002's SharingService
// does with an Android share intent, printed on the console with where the file is. The chart
// image of a shared graph belongs to the chart control, which is not here.
using System.IO;
using System.Threading.Tasks;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Utilities;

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
            Print("graph " + fileToShare.Name + " (its image is drawn by the chart control, not available here)", fileToShare);
            return Task.CompletedTask;
        }

        public Task SendFile(SharedFile fileToShare)
        {
            Print("file " + Path.GetFullPath(fileToShare.FileName), fileToShare);
            return Task.CompletedTask;
        }

        private void Print(string what, SharedFile fileToShare)
        {
            _presenter.Write("[share] " + what);
            _presenter.Write("  " + fileToShare.ExportWith + " | " + fileToShare.MimeType + " | " + fileToShare.Subject + " | " + fileToShare.Body);
        }
    }
}
