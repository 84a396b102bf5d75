/*
 * Runtime platforms; Unknown is zero, so an unset value reads as Unknown.
 */
namespace Talvetix.IPS.Core
{
    public enum PlatformEnum
    {
        Unknown = 0,
        Android = 1,
        iOS = 2
    }
}
