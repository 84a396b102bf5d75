/*
 * Graph line styles, plain or with dots, with Default at zero.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphLineTypeEnum
    {
        Default = 0,
        Line = 1,
        LineDots = 2
    }
}
