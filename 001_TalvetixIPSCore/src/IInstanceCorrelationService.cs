/*
 * Hands out the next instance id as a byte, so values lie between 0 and 255.
 */
namespace Talvetix.IPS.Core
{
    public interface IInstanceCorrelationService
    {
        byte GetNextInstanceId();
    }
}
