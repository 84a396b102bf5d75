/*
 * Command bytes sent to a beacon; OperationCodeEnum places each one in its low byte, beneath a
 * function code.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
	[Flags]
	public enum CommandCodeEnum : byte
	{
		ReadSnapshotData = 0x01,
		ReadReadingData = 0x04,
		ReadBeaconData = 0x0D,
		ReadLastData = 0x0E,
		ReadRecentReadingData = 0x0F,
		ReadConfigData = 0x05,
		ReadClockData = 0x06,
		ReadRuntimeReset = 0x07,
		ReadBatteryVoltage = 0x08,
		/// <summary>
		/// Write commands start at 0xF1, apart from the read commands, which fall in 0x01 to 0x0F.
		/// </summary>
		WriteConfigData = 0xf1,
		DeleteTimeSeriesData = 0xf2,
		ClearLastAlarmData = 0xf3,
		WriteClockData = 0xf4,
		WriteRuntimeReset = 0xf5,
		ResetPresenceOfLiquid = 0xf7, // Beacon II Capable
		Pairing = 0xF8,//Beacon II Capable
	}
}
