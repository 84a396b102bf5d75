/*
 * Graph animation choices, with Default as the zero value.
 */
namespace Talvetix.IPS.Core
{
    public enum GraphAnimationEnum
    {
        Default = 0,
        Point = 1
    }
}
