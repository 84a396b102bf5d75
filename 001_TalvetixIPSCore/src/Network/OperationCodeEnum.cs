/*
 * Builds 16-bit operation codes by putting a function code in the high byte and a command code in
 * the low byte, so each part can be recovered by shifting and masking.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
	[Flags]
	public enum OperationCodeEnum : ushort
	{
		Unknown = 0,

		/// <summary>
		/// Read is 0x03, so ReadOp is 0x0300; ReadConfigData then becomes 0x0300 | 0x05 = 0x0305.
		/// </summary>
		ReadOp = (int)FunctionCodeEnum.Read << 8,
		ReadExOp = (int)FunctionCodeEnum.ReadEx << 8,
		ModifyOp = (int)FunctionCodeEnum.Modify << 8,

		ReadSnapshotData = ReadOp | (int)CommandCodeEnum.ReadSnapshotData,
		ReadReadingData = ReadOp | (int)CommandCodeEnum.ReadReadingData,
		/// <summary>
		/// Uses the same value, 0x0304, as ReadReadingData, so the two names can't be told apart at
		/// run time.
		/// </summary>
		ConfirmReadingData = ReadOp | (int)CommandCodeEnum.ReadReadingData,
		ReadBeaconData = ReadOp | (int)CommandCodeEnum.ReadBeaconData,
		ReadLastData = ReadOp | (int)CommandCodeEnum.ReadLastData,
		ReadConfigData = ReadOp | (int)CommandCodeEnum.ReadConfigData,
		ReadClockData = ReadOp | (int)CommandCodeEnum.ReadClockData,
		ReadRuntimeReset = ReadOp | (int)CommandCodeEnum.ReadRuntimeReset,
		ReadBatteryVoltage = ReadOp | (int)CommandCodeEnum.ReadBatteryVoltage,
		ReadRecentReadingData = ReadOp | (int)CommandCodeEnum.ReadRecentReadingData,

		/// <summary>
		/// Modify is 0x10, giving 0x1000; WriteConfigData is then 0x1000 | 0xF1 = 0x10F1.
		/// </summary>
		WriteConfigData = ModifyOp | (int)CommandCodeEnum.WriteConfigData,
		DeleteTimeSeriesData = ModifyOp | (int)CommandCodeEnum.DeleteTimeSeriesData,
		ClearLastAlarmData = ModifyOp | (int)CommandCodeEnum.ClearLastAlarmData,
		WriteClockData = ModifyOp | (int)CommandCodeEnum.WriteClockData,
		WriteRuntimeReset = ModifyOp | (int)CommandCodeEnum.WriteRuntimeReset,
		ResetPresenceOfLiquid = ModifyOp | (int)CommandCodeEnum.ResetPresenceOfLiquid,
		Pairing = ModifyOp | (int)CommandCodeEnum.Pairing
	}
}
