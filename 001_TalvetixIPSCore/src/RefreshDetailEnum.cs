/*
 * Refresh control values; Stop is zero, so an unset value means Stop.
 */
namespace Talvetix.IPS.Core
{
        public enum RefreshDetailEnum
    {
        Stop = 0,
        Start = 1
    }
}
