using Talvetix.IPS.Core.Network;
using System;
using System.Collections.Generic;
using UnitsNet;

namespace Talvetix.IPS.Core
{
    #region Transform

	public static class   Transform
	{                    
        #region Public  Constants

        /// <summary>
        /// Bit flags: low is bit 0, high is bit 1, and ENABLE_ALL (3) is both.
        /// </summary>
        public static ushort ENABLE_NONE = 0;
		public static ushort ENABLE_LOW = 1;
		public static ushort ENABLE_HIGH = 2;
		public static ushort ENABLE_ALL = 3;

        #endregion 

        #region Public  Methods

		/// <summary>
		/// Transform.fromRawToUnit
		/// </summary>
		/// <param name="type">Type.</param>
		/// <param name="value">Value.</param>
		public static double FromRawToUnit(this VelocityTypeEnum type, ushort value, int precision = 2) {
			switch(type){
			case VelocityTypeEnum.Velocity :
                    return DataValueConverter.ToDecimalValue(value, precision);
				case VelocityTypeEnum.Acceleration:
			    return value;
			default:
				throw new NotSupportedException(type.ToString());
            }
		}

		/// <summary>
		/// Transform.fromUnitToRaw
		/// </summary>
		public static ushort FromUnitToRaw(VelocityTypeEnum type, double value, int precision=2) {
			switch(type){
			case VelocityTypeEnum.Velocity:
                return DataValueConverter.ToFractionalPart(value);
			case VelocityTypeEnum.Acceleration:
				return Convert.ToUInt16(Math.Round(value));
            default:
				throw new NotSupportedException(type.ToString());
			}
		}

		/// <summary>
		/// Transform.fromRawToBoolean
		/// </summary>
		public static bool FromRawToBool(ushort value) {
			return ((value == 0) ? false : true);
		}

		/// <summary>
		/// Transform.fromBooleanToRaw
		/// </summary>
		public static ushort FromBoolToRaw(bool value)
        {
		    if (!value) return 0;
		    return 1;
		}

		/// <summary>
		/// Converts the raw Enabled value to a boolean
		/// </summary>
		/// <param name="value">Value.</param>
		public static bool FromLowEnabledToBool(ushort value) {
			return (value == ENABLE_LOW) || (value == ENABLE_ALL);
		}

		/// <summary>
		/// Converts the raw Enabled value to a boolean
		/// </summary>
		/// <param name="value">Value.</param>
		public static bool FromHighEnabledToBool(ushort value) {
			return (value == ENABLE_HIGH) || (value == ENABLE_ALL);
		}

		/// <summary>
		/// Converts the two boolean values to an enabled enum value
		/// </summary>
		/// <param name="lowEnabled">Low enabled.</param>
		/// <param name="highEnabled">High enabled.</param>
		public static ushort FromBoolsToEnabled(bool lowEnabled, bool highEnabled) {
			if ((lowEnabled == true) && (highEnabled == false)) {
				return ENABLE_LOW;
			} else if ((lowEnabled == false) && (highEnabled == true)) {
				return ENABLE_HIGH;
			} else if ((lowEnabled == true) && (highEnabled == true)) {
				return ENABLE_ALL;
			}

			return ENABLE_NONE;
		}

        /// <summary>
        /// Converts the seconds to hours using integer division.
        /// </summary>
		public static int FromSecondsToHours(this uint seconds) {
			return (int) (seconds / 60 / 60);
		}

        /// <summary>
        /// Converts the seconds to hours using integer division.
        /// </summary>
        public static int FromSecondsToHours(ushort seconds) {
			return FromSecondsToHours((uint)seconds);
		}

        /// <summary>
        /// Converts the seconds to minutes using integer division.
        /// </summary>
        public static int FromSecondsToMinutes(ushort seconds) {
			return seconds / 60;
		}

        /// <summary>
        /// Converts the minutes to seconds.
        /// </summary>
		public static ushort FromMinutesToSeconds(int minutes) {
			return (ushort) (minutes * 60);
		}

        /// <summary>
        /// Converts the hours to seconds.
        /// </summary>
		public static ushort FromHoursToSeconds(int hours) {
			return (ushort) (hours * 60 * 60);
		}

        /// <summary>
        /// Converts the hours to minutes.
        /// </summary>
		public static ushort FromHoursToMinutes(int hours) {
			return (ushort) (hours * 60);
		}

		/// <summary>
		/// Keys are "red", "yellow", "green" with 0 or 1; an unknown status gives an empty
		/// dictionary.
		/// </summary>
		public static Dictionary<String, byte> FromAlarmEnumToBytes(AlarmStatusEnum alarmStatus)
		{
			var toReturn = new Dictionary<String, byte>(3);

			switch (alarmStatus)
			{
				case AlarmStatusEnum.NoError:
					toReturn.Add("red", Convert.ToByte(false));
					toReturn.Add("yellow", Convert.ToByte(false));
					toReturn.Add("green", Convert.ToByte(true));
					break;
				case AlarmStatusEnum.CurrentError:
					toReturn.Add("red", Convert.ToByte(true));
					toReturn.Add("yellow", Convert.ToByte(false));
					toReturn.Add("green", Convert.ToByte(false));
					break;
				case AlarmStatusEnum.PriorError:
					toReturn.Add("red", Convert.ToByte(true));
					toReturn.Add("yellow", Convert.ToByte(false));
					toReturn.Add("green", Convert.ToByte(true));
					break;
				case AlarmStatusEnum.RuntimeError:
					toReturn.Add("red", Convert.ToByte(false));
					toReturn.Add("yellow", Convert.ToByte(true));
					toReturn.Add("green", Convert.ToByte(false));
					break;
				default:
					break;
			}

			return toReturn;
		}

		/// <summary>
		/// Red with yellow always counts as a current error, whatever green is; yellow without red
		/// is a runtime error; red with green a prior error. All off maps to NoError, and green
		/// alone does too.
		/// </summary>
		public static AlarmStatusEnum FromRawToAlarmEnum(this byte redLedStatus, byte yellowLedStatus, byte greenLedStatus)
		{
			var toReturn = AlarmStatusEnum.NoError;

			var red = Convert.ToBoolean(redLedStatus);
			var yellow = Convert.ToBoolean(yellowLedStatus);
			var green = Convert.ToBoolean(greenLedStatus);

			if (red && yellow && green)
			{
				toReturn = AlarmStatusEnum.CurrentError;
			}
			else if (red && !green)
			{
				toReturn = AlarmStatusEnum.CurrentError;
			}
			else if (yellow)
			{
				toReturn = AlarmStatusEnum.RuntimeError;
			}
			else if (red && green)
			{
				toReturn = AlarmStatusEnum.PriorError;
			}
			else{
				toReturn = AlarmStatusEnum.NoError;
			}

			return toReturn;
		}

        #endregion
    }

    #endregion
}
