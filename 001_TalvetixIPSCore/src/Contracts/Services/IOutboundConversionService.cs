/*
 * Converts outgoing beacons, readings and statistics. The Beacon, BeaconReading list and
 * statistics conversions are asynchronous, while the BeaconII and SealBeacon reading VO list
 * overloads return synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Models.Data;
using Talvetix.IPS.Core.Models.VO.Graphs;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IOutboundConversionService
    {
        // Beacon Conversions
        Task<Beacon> ConvertBeacon(Beacon source);

        // Reading Conversions
        Task<List<BeaconReading>> ConvertBeaconReadings(List<BeaconReading> source);
        List<BeaconIIReadingVO> ConvertBeaconReadings(List<BeaconIIReadingVO> source);
        List<SealBeaconReadingVO> ConvertBeaconReadings(List<SealBeaconReadingVO> source);

        Task<StatisticsVO> ConvertBeaconStatistics(StatisticsVO source);
    }

}
