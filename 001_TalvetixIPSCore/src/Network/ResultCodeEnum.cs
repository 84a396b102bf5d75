/*
 * Result bytes for success and failure; neither is zero, so a zero byte matches neither of them.
 */
namespace Talvetix.IPS.Core.Network
{
	public enum ResultCodeEnum : byte
	{
		Success = 0xAA,
		Failure = 0xDD
	}
}
