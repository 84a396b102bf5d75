/*
 * Holds the timed sensor readings decoded from a reading-data packet. Each entry is one struct
 * filled according to the device's layout, and fields that layout lacks stay at their default of
 * zero.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Network
{
    public class ReadingDataPayload : DataMessage
    {
        public struct ReadingData
        {
            public byte ListIndex { get; set; }
            public byte BatteryVoltage { get; set; }
            public uint Timestamp { get; set; }
            public byte YAxisVibrationData { get; set; }
            public short TemperatureData { get; set; }
            public byte XAxisVibrationData { get; set; }
            public byte ZAxisVibrationData { get; set; }
            public uint RuntimeValue { get; set; }
            public ushort PressureData { get; set; }
            public ushort PresenceOfLiquidData { get; set; }
        }

        /// <summary>
        /// Returns the readonly backing list itself, so deserializers append straight to it.
        /// Because ReadingData is a struct, Readings[i].Timestamp = x will not compile; replace the
        /// whole element instead.
        /// </summary>
        public IList<ReadingData> Readings
        {
            get { return _readings; }
        }

        private readonly List<ReadingData> _readings = new List<ReadingData>();
    }
}
