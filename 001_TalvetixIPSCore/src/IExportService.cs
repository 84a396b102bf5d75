/*
 * Exports a beacon's readings or its alarm history to the named file, returning a string result; a
 * token can cancel the export, and a flag controls conversions.
 */
using System.Threading;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core
{
    public interface IExportService
    {
        /// <summary>
        /// C# picks among these overloads by the argument's compile-time type, so a BeaconII held
        /// in a BaseDevice variable uses the BaseDevice overload.
        /// </summary>
        Task<string> ExportBeaconReadings(string filename, BaseDevice beacon, CancellationToken token, bool useConversions);
        Task<string> ExportBeaconReadings(string filename, BeaconII beacon, CancellationToken token, bool useConversions);
        Task<string> ExportBeaconReadings(string filename, SealBeacon beacon, CancellationToken token, bool useConversions);


        Task<string> ExportBeaconAlarmHistory(string filename, BaseDevice beacon, CancellationToken token, bool useConversions);
        Task<string> ExportBeaconAlarmHistory(string filename, BeaconII beacon, CancellationToken token, bool useConversions);
        Task<string> ExportBeaconAlarmHistory(string filename, SealBeacon beacon, CancellationToken token, bool useConversions);
    }
}
