/*
 * Gives adapter-level Bluetooth LE access. It finds a device by Guid radio id, with a flag that
 * asks for discovery first. It also discovers, connects and disconnects devices and refreshes
 * signal status. Event listeners are added with BindEventListener and removed with
 * UnBindEventListener.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Network.Response;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IBLEAdapterService
    {
        Task<IBLEDevice> GetDevice(Guid radioId, bool discover, CancellationToken token);

        Task<BLEPayloadResponse<List<IBLEDevice>>> DiscoverDevices(CancellationToken token);
        Task<BLEResponse> UpdateSignalStatus(IBLEDevice bleDevice, CancellationToken token);

        Task<BLEResponse> ConnectToDevice(IBLEDevice bleDevice, CancellationToken token);
        Task<BLEPayloadResponse<IBLEDevice>> ConnectToDevice(Guid RadioId, CancellationToken token);
        Task<BLEResponse> DisconnectFromDevice(IBLEDevice bleDevice);

        void BindEventListener(IBLEEventListener listener);
        void UnBindEventListener(IBLEEventListener listener);
    }
}
