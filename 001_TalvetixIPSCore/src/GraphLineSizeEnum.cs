/*
 * Graph line sizes from Small to Large, with Default at zero.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphLineSizeEnum
    {
        Default = 0,
        Small = 1,
        Medium = 2,
        Large = 3
    }
}
