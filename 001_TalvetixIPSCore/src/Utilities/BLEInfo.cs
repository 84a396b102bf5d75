/*
 * Wraps the IBluetoothLE service resolved from the MvvmCross container and records its state once,
 * at construction. IsEnabled reads that recorded CurrentState, which changes only when a caller
 * sets it.
 */
using MvvmCross.Platform;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions.EventArgs;

namespace Talvetix.IPS.Core.Utilities
{
    public class BLEInfo
    {   
        IBluetoothLE _ble;

        public BLEInfo()
        {
            _ble = Mvx.Resolve<IBluetoothLE>();

            this.CurrentState = _ble.State;
        }

        public IBluetoothLE Interface
        {
            get
            {
                return _ble;
            }
        }

        public BluetoothState CurrentState { get; set; }

        public bool IsEnabled
        {
            get
            {
                return (this.CurrentState == BluetoothState.On);
            }
        }
    }
}
