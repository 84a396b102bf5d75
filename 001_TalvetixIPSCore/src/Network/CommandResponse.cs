/*
 * Message reporting the result code a device returned for a command.
 */
namespace Talvetix.IPS.Core.Network
{
    public class CommandResponse : DataMessage
    {
        public ResultCodeEnum ResultCode { get; set; }
    }
}
