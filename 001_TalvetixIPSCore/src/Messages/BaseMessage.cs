using Talvetix.IPS.Core.Extensions;
using MvvmCross.Plugins.Messenger;

namespace Talvetix.IPS.Core.Messages
{
    /// <summary>
    /// Base class for messages.
    /// </summary>
    public class BaseMessage : MvxMessage
    {
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public ResultEnum Result { get; set; }

        /// <summary>
        /// Gets a value indicating whether this request is successful.
        /// </summary>
        /// <value><c>true</c> if this request is success; otherwise, <c>false</c>.</value>
        public bool IsSuccess => Result.IsSuccess();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:Talvetix.IPS.Core.Messages.BaseMessage"/> class.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="result">Result.</param>
        public BaseMessage(object sender, ResultEnum result) : base(sender)
        {
            // Result is writable, so a subscriber can see a value other than the one the sender
            // gave.
            Result = result;
        }
    }
}
