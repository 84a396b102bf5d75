/*
 * Zoom axes; XY's value 3 equals X (1) plus Y (2).
 */
namespace Talvetix.IPS.Core
{
    public enum GraphZoomEnum
    {
        Default = 0,
        X = 1,
        Y = 2,
        XY = 3
    }
}
