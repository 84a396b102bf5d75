/*
 * StagedBeaconReading adds a TamIndex to a BeaconReading; StagedBeaconReadingList groups such
 * readings under one VelocityType that is fixed at construction.
 */
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Models.Data
{
    public class StagedBeaconReading : BeaconReading
    {
        public StagedBeaconReading() { }
        public int TamIndex { get; set; }
    }

    public class StagedBeaconReadingList 
    {
        public StagedBeaconReadingList(VelocityTypeEnum velocityType)
        {
            VelocityType = velocityType;
            StagedBeaconReadings = new List<StagedBeaconReading>();
        }

        public VelocityTypeEnum VelocityType { get; private set; }
        /// <summary>
        /// The private setter fixes the list instance, but its contents can still be changed.
        /// </summary>
        public List<StagedBeaconReading> StagedBeaconReadings { get; private set; }
    }
}
