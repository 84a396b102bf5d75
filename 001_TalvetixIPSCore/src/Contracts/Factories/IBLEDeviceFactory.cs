/*
 * Declares a factory that wraps a Plugin.BLE IDevice into an IBLEDevice.
 */
using Plugin.BLE.Abstractions.Contracts;

using Talvetix.IPS.Core.Contracts.Network;

namespace Talvetix.IPS.Core.Contracts.Factories
{
    public interface IBLEDeviceFactory
    {
        IBLEDevice GetBLEDevice(IDevice device);
    }
}
