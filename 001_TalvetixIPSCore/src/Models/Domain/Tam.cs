using System;

namespace Talvetix.IPS.Core.Models.Domain
{
    /// <summary>
    /// The pairing module that devices link to through BaseDevice.Tam.
    /// </summary>
    public class Tam
    {
        /// <summary>
        /// The identifier unique to the TAM (ex. 1)
        /// </summary>
        public int TamId { get; set; }

        /// <summary>
        /// The unique sequence number of the TAM (ex. 123456)
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// The unique Bluetooth address of the TAM
        /// </summary>
        public string RadioId { get; set; }

        /// <summary>
        /// The unique MAC Address of the TAM (ex. 02:1D:9B:CD:D2:1B)
        /// </summary>
        public string MACAddress { get; set; }

        /// <summary>
        /// The signal strength of the TAM
        /// </summary>
        public SignalStatusEnum SignalStatus { get; set; }

        /// <summary>
        /// Reference to the device type
        /// </summary>
        public DeviceTypeEnum DeviceType { get; set; }

        /// <summary>
        /// The TAM record creation date/time
        /// </summary>
        public DateTime CreateDateTime { get; set; }

        /// <summary>
        /// The TAM record update date/time
        /// </summary>
        public DateTime UpdateDateTime { get; set; }
    }
}
