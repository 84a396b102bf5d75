using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Network;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.Extensions
{
    public static class EnumExtensions
    {
        // Convenient method to check for RefreshTypeEnum
        public static bool Is(this RefreshTypeEnum value, RefreshTypeEnum check)
        {
            // Treats the enum as flags: true if value and check share any bit, not only when all
            // of check's bits are set.
            return (value & check) != 0;
        }

        /// <summary>
        /// Determines whether this instance is success the specified value.
        /// </summary>
        /// <returns><c>true</c> if this instance is success the specified value; otherwise, <c>false</c>.</returns>
        /// <param name="value">Value.</param>
        public static bool IsSuccess(this ResultEnum value)
        {
            if (value == ResultEnum.Success)
            {
                return true;
            }
            return false;
        }

        public static bool IsBluetoothDisabled(this ResultEnum value)
        {
            return ResultEnum.BluetoothDisabled == value;
        }

        public static bool IsRequestCanceled(this ResultEnum value)
        {
            return ResultEnum.RequestCancelled == value;
        }

        public static string ToMessage(this ResultEnum value)
        {
            // Resolved on every call, so the text service must be registered with Mvx before any
            // result is turned into text.
            var textService = Mvx.Resolve<ILocalizedTextService>();

            switch (value)
            {
                case ResultEnum.Success:
                    return textService.ResultSuccess;
                case ResultEnum.RequestCancelled:
                    return textService.ErrorMessageRequestCancelled;
                case ResultEnum.BluetoothDisabled:
                    return textService.ErrorMessageBluetoothDisabled;
                case ResultEnum.UnableToConnect:
                    return textService.ErrorMessageUnableToConnect;
                case ResultEnum.LostConnection:
                    return textService.ErrorMessageLostConnection;
                case ResultEnum.PairingWrongCode:
                    return textService.ErrorMessagePairingWrongCode;
                case ResultEnum.PairingLostConnection:
                    return textService.ErrorMessagePairingLostConnection;
                case ResultEnum.PairingOtherReasons:
                    return textService.ErrorMessagePairingOtherReasons;
                case ResultEnum.DatabaseError:
                    return textService.ErrorMessageDatabaseError;
                case ResultEnum.Failure:
                    return textService.ErrorMessageFailure;
                // Results with no case of their own, such as None, get the generic unknown
                // message.
                default:
                    return textService.ErrorMessageUnknown;
            }
        }

        /// <summary>
        /// Converts the value to a result.
        /// </summary>
        /// <returns><see cref="ResultEnum.Success"/> if the value is <c>true</c>; otherwise, <see cref="ResultEnum.Failure"/>.</returns>
        /// <param name="value">Value.</param>
        public static ResultEnum ToResult(this bool value)
        {
            if (value == true)
            {
                return ResultEnum.Success;
            }
            return ResultEnum.Failure;
        }

        /// <summary>
        /// Converts the result code to a result.
        /// </summary>
        /// <returns><see cref="ResultEnum.Success"/> if the code is success; otherwise, <see cref="ResultEnum.Failure"/>.</returns>
        /// <param name="value">Value.</param>
        public static ResultEnum ToResult(this ResultCodeEnum value)
        {
            if (value == ResultCodeEnum.Success)
            {
                return ResultEnum.Success;
            }
            return ResultEnum.Failure;
        }

        /// <summary>
        /// Success when every task ran to completion; otherwise, Failure.
        /// </summary>
        public static ResultEnum ToResult(this IEnumerable<Task> tasks)
        {
            return tasks.All(t => t.Status == TaskStatus.RanToCompletion).ToResult();
        }

        /// <summary>
        /// Network and domain enums name the Seal type differently; anything unmapped becomes
        /// Unknown both ways.
        /// </summary>
        public static DeviceTypeEnum ToDomain(this BeaconTypeEnum value)
        {
            switch (value)
            {
                case BeaconTypeEnum.BeaconII:
                    return DeviceTypeEnum.BeaconII;
                case BeaconTypeEnum.SealBeacon:
                    return DeviceTypeEnum.Seal;
                default:
                    return DeviceTypeEnum.Unknown;
            }
        }

        public static BeaconTypeEnum ToNetwork(this DeviceTypeEnum value)
        {
            switch (value)
            {
                case DeviceTypeEnum.BeaconII:
                    return BeaconTypeEnum.BeaconII;
                case DeviceTypeEnum.Seal:
                    return BeaconTypeEnum.SealBeacon;
                default:
                    return BeaconTypeEnum.Unknown;
            }
        }

        /// <summary>
        /// Converts a string value to an enum
        /// </summary>
        /// <returns>The enum.</returns>
        /// <param name="value">Value.</param>
        /// <typeparam name="T">Enum type.</typeparam>
        public static T ToEnum<T>(this string value)
        {
            // Parsing ignores case and throws on unknown or null text rather than returning a
            // default.
            return (T)Enum.Parse(typeof(T), value, true);
        }

        public static EnvironmentEnum ToEnvironment(this string value)
        {
            return value.ToEnum<EnvironmentEnum>();
        }

        /// <summary>
        /// Shortens the name of the environment enum for the UI.
        /// </summary>
        /// <returns>The short name.</returns>
        /// <param name="value">Value.</param>
        public static string ToShortName(this EnvironmentEnum value)
        {
            switch(value)
            {
                case EnvironmentEnum.QA:
                    return "QA";
                case EnvironmentEnum.Production:
                    return "Prod";
                // Every environment other than QA and Production, including ones added later, is
                // labelled Dev.
                default:
                    return "Dev";
            }
        }
    }
}
