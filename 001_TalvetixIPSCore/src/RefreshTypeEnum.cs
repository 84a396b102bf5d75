/*
 * Bit flags for which beacon data blocks to refresh, combined with |. Pair sets all six bits, 63,
 * and Details is 16|2|4, 22.
 */
using System;

namespace Talvetix.IPS.Core
{
    [Flags]
    public enum RefreshTypeEnum
    {
        None = 0,
        ConfigData = 1,
        SnapshotData = 2,
        BatteryVoltage = 4,
        BeaconData = 8,
        LastData = 16,
        ClockData = 32,

        Pair = ConfigData | SnapshotData | BatteryVoltage | BeaconData | LastData | ClockData,

        // Snapshot + Battery
        Summary = SnapshotData | BatteryVoltage,

        // Last Data + Snapshot + Battery
        Details = LastData | SnapshotData | BatteryVoltage
    }
}
