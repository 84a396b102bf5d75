/*
 * Coordinates beacon work that goes over the Bluetooth link and reports each outcome as a
 * ResultEnum. It covers discovery, refreshes of config, clock, last data, details and summary, and
 * high-level commands such as pairing, saving configuration, clearing data and alarms, and clock
 * sync. Every operation takes a CancellationToken. Most operations are overloaded for BeaconII and
 * SealBeacon.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IBeaconManagementService
    {
        // Discovery of Devices
        Task<ResultEnum> DiscoverDevices(CancellationToken token);

        // Summary stuff
        Task UpdateSignalStatus(Tam tam, SignalStatusEnum signalStatus);

        // Mid-Level Refreshes
        Task<ResultEnum> RefreshBeaconConfig(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconConfig(SealBeacon beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconClock(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconClock(SealBeacon beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconLastData(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconDetails(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconDetails(SealBeacon beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconSummary(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> RefreshBeaconSummary(SealBeacon beacon, CancellationToken token);

        /// <summary>
        /// Readings take a day count and return a ReadingsResult rather than a bare ResultEnum.
        /// </summary>
        Task<ReadingsResult> ReadBeaconReadings(BeaconII beacon, int days, CancellationToken token);
        Task<ReadingsResult> ReadBeaconReadings(SealBeacon beacon, int days, CancellationToken token);

        // High-Level Action Commads
        Task<ResultEnum> PairBeacon(Tam tam, string pairingCode, CancellationToken token);
        /// <summary>
        /// Unpairing works from a beacon id and a DeviceTypeEnum rather than from a device object.
        /// </summary>
        Task<ResultEnum> UnpairBeacon(int beaconId, DeviceTypeEnum deviceType, CancellationToken token);

        Task<ResultEnum> SaveBeaconConfiguration(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> SaveBeaconConfiguration(SealBeacon beacon, CancellationToken token);

        /// <summary>
        /// The liquid presence reset exists only for SealBeacon, and the runtime reset only for
        /// BeaconII.
        /// </summary>
        Task<ResultEnum> ResetLiquidPresenceAlarm(SealBeacon device, CancellationToken token);
        Task<ResultEnum> ResetBeaconRuntime(BeaconII beacon, CancellationToken token);
        Task<ResultEnum> ClearBeaconData(BaseDevice beacon, CancellationToken token);
        Task<ResultEnum> SyncDeviceClock(BaseDevice device, CancellationToken token);
        Task<ResultEnum> ClearAlarms(BaseDevice device, CancellationToken token);
    }
}
