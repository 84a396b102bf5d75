namespace Talvetix.IPS.Core.Messages
{
    /// <summary>
    /// Notify when the pairing process is completed or canceled.
    /// </summary>
    public class PairDeviceResponseMessage : BaseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.PairDeviceResponseMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="result">Result.</param>
        /// <param name="args">Arguments.</param>
        public PairDeviceResponseMessage(object sender, ResultEnum result, PairDeviceMessageArgs args)
            : base(sender, result)
        {
            // A cancelled pairing also comes through here, told apart by Result, for example
            // RequestCancelled.
            Args = args;
        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <value>The arguments.</value>
        public PairDeviceMessageArgs Args { get; }
    }

    /// <summary>
    /// Message arguments for device pair messages
    /// </summary>
    public class PairDeviceMessageArgs
    {
        /// <summary>
        /// Gets or sets the beacon identifier.
        /// </summary>
        /// <value>The beacon identifier.</value>
        public int BeaconId { get; set; }

        /// <summary>
        /// Gets or sets the type of the beacon.
        /// </summary>
        /// <value>The type of the beacon.</value>
        public DeviceTypeEnum BeaconType { get; set; }

        /// <summary>
        /// Gets or sets the pairing code.
        /// </summary>
        /// <value>The pairing code.</value>
        public string PairingCode { get; set; }

        /// <summary>
        /// Gets or sets the radio identifier.
        /// </summary>
        /// <value>The radio identifier.</value>
        public string RadioId { get; set; }
    }
}
