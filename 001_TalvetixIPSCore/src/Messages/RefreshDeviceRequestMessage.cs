namespace Talvetix.IPS.Core.Messages
{
    /// <summary>
    /// Notify when user request manual refreshing of device values.
    /// </summary>
    public class RefreshDeviceRequestMessage : BaseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.RefreshDeviceRequestMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="result">Result.</param>
        /// <param name="args">Arguments.</param>
        public RefreshDeviceRequestMessage(object sender, ResultEnum result, RefreshDeviceRequestMessageArgs args)
            : base(sender, result)
        {
            // BeaconId names the device whose values should be read again; the message carries
            // nothing else.
            Args = args;
        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <value>The arguments.</value>
        public RefreshDeviceRequestMessageArgs Args { get; }
    }

    /// <summary>
    /// Refresh device request message arguments.
    /// </summary>
    public class RefreshDeviceRequestMessageArgs
    {
        /// <summary>
        /// Gets or sets the beacon identifier.
        /// </summary>
        /// <value>The beacon identifier.</value>
        public int BeaconId { get; set; }
    }
}
