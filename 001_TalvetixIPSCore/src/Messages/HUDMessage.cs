namespace Talvetix.IPS.Core.Messages
{
    /// <summary>
    /// Messages to show the HUD UI.
    /// </summary>
    public class HUDMessage : BaseMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.HUDMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="result">Result.</param>
        /// <param name="args">Arguments.</param>
        public HUDMessage(object sender, ResultEnum result, HUDMessageArgs args)
            : base(sender, result)
        {
            // Args is set only here, so a message's payload stays fixed once it has been
            // published.
            Args = args;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.HUDMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="args">Arguments.</param>
        public HUDMessage(object sender, HUDMessageArgs args)
            : this(sender, ResultEnum.None, args)
        {

        }

        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <value>The arguments.</value>
        public HUDMessageArgs Args { get; }
    }

    /// <summary>
    /// HUD message arguments.
    /// </summary>
    public class HUDMessageArgs
    {
        /// <summary>
        /// Gets or sets the events.
        /// </summary>
        /// <value>The events.</value>
        public HUDEvents Events { get; set; }

        /// <summary>
        /// Gets or sets the percentage.
        /// </summary>
        /// <value>The percentage.</value>
        public int Percentage { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }
    }
}
