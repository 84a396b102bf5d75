/*
 * Whether vibration is expressed as velocity, the zero default, or as acceleration.
 */
namespace Talvetix.IPS.Core
{
    public enum VelocityTypeEnum
    {
        Velocity = 0,
        Acceleration = 1
    }
}
