/*
 * Describes one Bluetooth LE peripheral: a Plugin.BLE IDevice plus connection and signal state,
 * and typed reads and writes. Prepare takes the IDevice, VerifyConnection checks a MAC address and
 * pairing code, and Release and OnDisconnected end the link. Writes return a plain BLEResponse,
 * while reads return a BLEPayloadResponse carrying a typed payload.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.BLE.Abstractions.Contracts;

using Talvetix.IPS.Core.Network;
using Talvetix.IPS.Core.Network.Response;

namespace Talvetix.IPS.Core.Contracts.Network
{
    public interface IBLEDevice
    {
        Boolean Connected { get; }
        /// <summary>
        /// The device has a setter, so Prepare is not the only way to assign it.
        /// </summary>
        IDevice Device { get; set; }
        BeaconTypeEnum DeviceType { get; set; }
        SignalStatusEnum SignalStatus { get; }

        Task OnDisconnected();
        Task Prepare(IDevice device);
        Task Release();

        Task<BLEResponse> VerifyConnection(string macAddress, string pairingCode, CancellationToken token);

        Task<BLEResponse> WriteConfigData(ConfigDataPayload payload, CancellationToken token);
        Task<BLEResponse> WriteClockData(ClockDataPayload payload, CancellationToken token);
        Task<BLEResponse> WriteRuntimeReset(RuntimeResetPayload payload, CancellationToken token);
        Task<BLEResponse> WritePresenceOfLiquidReset(CancellationToken token);
        Task<BLEResponse> WriteClearData(CancellationToken token);
        Task<BLEResponse> WriteClearAlarms(CancellationToken token);

        Task<BLEPayloadResponse<ConfigDataPayload>> ReadConfigData(CancellationToken token);
        Task<BLEPayloadResponse<ClockDataPayload>> ReadClockData(CancellationToken token);
        Task<BLEPayloadResponse<SnapshotDataPayload>> ReadSnapshotData(CancellationToken token);
        Task<BLEPayloadResponse<BatteryVoltagePayload>> ReadBatteryVoltage(CancellationToken token);
        Task<BLEPayloadResponse<RuntimeResetPayload>> ReadRuntimeReset(CancellationToken token);
        Task<BLEPayloadResponse<BeaconDataPayload>> ReadBeaconData(CancellationToken token);
        Task<BLEPayloadResponse<LastDataPayload>> ReadLastData(CancellationToken token);
        /// <summary>
        /// This is the only read that takes an argument besides the token: a count of days of
        /// readings.
        /// </summary>
        Task<BLEPayloadResponse<ReadingDataPayload>> ReadReadingData(int days, CancellationToken token);
    }
}
