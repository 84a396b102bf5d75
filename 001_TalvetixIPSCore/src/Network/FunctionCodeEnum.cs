/*
 * Function bytes that OperationCodeEnum shifts into its high byte to mark an operation's kind.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
	[Flags]
	public enum FunctionCodeEnum : byte
	{
		Read = 0x03,
		ReadEx = 0x06,
		Modify = 0x10,
	}
}
