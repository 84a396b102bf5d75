/*
 * Graph types; Line is the only one beside the zero Default.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphTypeEnum
    {
        Default = 0,
        Line = 1
    }
}
