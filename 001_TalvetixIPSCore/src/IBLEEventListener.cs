/*
 * Supplies handlers for Plugin.BLE device connected, disconnected and connection-lost events; a
 * lost connection carries DeviceErrorEventArgs.
 */
using System;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.BLE.Abstractions.Exceptions;

namespace Talvetix.IPS.Core
{
    public interface IBLEEventListener
    {
        EventHandler<DeviceEventArgs> OnDeviceConnected { get; }
        EventHandler<DeviceEventArgs> OnDeviceDisconnected { get; }
        EventHandler<DeviceErrorEventArgs> OnDeviceConnectionLost { get; }
    }
}
