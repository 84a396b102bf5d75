/*
 * Describes a session that talks to one beacon over Bluetooth LE. It also receives BLE events as
 * an IBLEEventListener, and it is IDisposable, so the caller ends its lifetime. BeginSession takes
 * a radio id and EndSession closes the session. MacAddress and PairingCode are held as properties,
 * while VerifyConnection takes them as arguments. High-level calls such as SaveBeaconConfiguration
 * and SyncDeviceClock sit beside low-level reads and writes that return typed payloads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.Network.Response;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Contracts.Network
{
    public interface IBLESession : IDisposable, IBLEEventListener
    {
        /// <summary>
        /// Found devices come back as Tam domain objects rather than IBLEDevice wrappers.
        /// </summary>
        Task<List<Tam>> DiscoverDevices(CancellationToken token);
        Task<BLEResponse> VerifyConnection(string macAddress, string pairingCode, CancellationToken token);

        // High-level Beacon CRUD Functions
        Task<BLEPayloadResponse<ConfigDataPayload>> SaveBeaconConfiguration(BaseDevice device, CancellationToken token);
        Task<BLEPayloadResponse<ClockDataPayload>> SyncDeviceClock(CancellationToken token);
        Task<BLEResponse> ClearBeaconData(CancellationToken token);
        Task<BLEResponse> ClearLastAlarms(CancellationToken token);
        Task<BLEResponse> ResetBeaconRuntime(CancellationToken token);
        Task<BLEResponse> ResetLiquidPresenceAlarm(CancellationToken token);

        // Low-level CRUD Functions
        Task<BLEResponse> WriteClockData(ClockDataPayload payload, CancellationToken token);
        Task<BLEResponse> WriteConfigData(ConfigDataPayload payload, CancellationToken token);

        Task<BLEPayloadResponse<SnapshotDataPayload>> ReadSnapshot(CancellationToken token);
        Task<BLEPayloadResponse<ConfigDataPayload>> ReadConfigData(CancellationToken token);
        Task<BLEPayloadResponse<ClockDataPayload>> ReadClockData(CancellationToken token);
        Task<BLEPayloadResponse<BeaconDataPayload>> ReadBeaconData(CancellationToken token);
        Task<BLEPayloadResponse<LastDataPayload>> ReadLastData(CancellationToken token);
        /// <summary>
        /// The name says battery status, but the result is typed as a BatteryVoltagePayload.
        /// </summary>
        Task<BLEPayloadResponse<BatteryVoltagePayload>> ReadBatteryStatus(CancellationToken token);
        Task<BLEPayloadResponse<ReadingDataPayload>> ReadReadingData(int days, CancellationToken token);

        /// <summary>
        /// The radio id is a string here, while IBLEAdapterService takes a Guid.
        /// </summary>
        Task BeginSession(string radioId, CancellationToken token);
        Task EndSession();

        // Beacon Properties
        String MacAddress { get; set; }
        String PairingCode { get; set; }
        BeaconTypeEnum DeviceType { get; set; }
        SignalStatusEnum SignalStatus { get; }
    }
}
