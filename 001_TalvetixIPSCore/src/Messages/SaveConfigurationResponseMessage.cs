namespace Talvetix.IPS.Core.Messages
{
    /// <summary>
    /// When a device configuration is saved to IPS.
    /// </summary>
    public class SaveConfigurationResponseMessage : BaseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.SaveConfigurationResponseMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="result">Result.</param>
        /// <param name="args">Arguments.</param>
        public SaveConfigurationResponseMessage(object sender, ResultEnum result, SaveConfigurationArgs args) : base(sender, result)
        {
            // The result tells whether the save worked; BeaconId names the device whose
            // configuration was saved.
            Args = args;
        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <value>The arguments.</value>
        public SaveConfigurationArgs Args { get; }
    }

    /// <summary>
    /// Save configuration arguments.
    /// </summary>
    public class SaveConfigurationArgs
    {
        /// <summary>
        /// Gets or sets the beacon identifier.
        /// </summary>
        /// <value>The beacon identifier.</value>
        public int BeaconId { get; set; }
    }
}
