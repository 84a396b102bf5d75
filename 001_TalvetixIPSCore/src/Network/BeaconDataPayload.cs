/*
 * Message holding the beacon records decoded from one response. The list exists from construction
 * and has no setter, so decoders append to it.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Network
{
    public class BeaconDataPayload : DataMessage
    {
        private readonly List<BeaconData> _beacons = new List<BeaconData>();

        public IList<BeaconData> Beacons => _beacons;

        public class BeaconData
        {
            public uint SerialNumber { get; set; }

            public uint Timestamp { get; set; }

            public ushort FirmwareVersion { get; set; }

            public ushort AccelerationVelocityOption { get; set; }
        }
    }
}
