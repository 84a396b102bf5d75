/*
 * Converts Tam, beacon, alarm and reading models between the data (storage) and domain layers,
 * mostly through ExpressMapper's Map, and reads BLE advertisement records to recognise the service
 * UUID and extract a MAC address. It also turns raw payload values into domain values: battery
 * byte to voltage to status, clock seconds to TimeSpan and back, and signal strength to a status
 * bucket. Data beacons hold their Tam as a list in which the active entry is flagged IsCurrent.
 * ToData writes that flag, and Current reads it back.
 */
using System.Collections.Generic;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Contracts.Network;
using System;
using Talvetix.IPS.Core.Models.Data;
using System.Linq;
using Talvetix.IPS.Core.Models.Domain;
using ExpressMapper;
using Plugin.BLE.Abstractions.Contracts;
using Plugin.BLE.Abstractions;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Extensions
{
    public static class MappingExtensions
    {
        /// <summary>
        /// Returns the mapped domain Tam for the single data entry flagged IsCurrent, or null when
        /// the list is empty or no entry is flagged.
        /// </summary>
        public static Models.Domain.Tam Current(this List<Models.Data.Tam> list)
        {
            if (list.Count > 0)
            {
                // SingleOrDefault throws if more than one entry is flagged IsCurrent, so the list
                // must hold at most one current Tam.
                var result = list.Where(t => t.IsCurrent).SingleOrDefault();
                if (result != null)
                    return result.Map<Models.Data.Tam, Models.Domain.Tam>();
            }
            return null;
        }

        /// <summary>
        /// Wraps one domain Tam in a one-element data list with IsCurrent set, the shape that
        /// Current expects when reading it back.
        /// </summary>
        public static List<Models.Data.Tam> ToData(this Models.Domain.Tam tam)
        {
            var result = new List<Models.Data.Tam>();
            var dataTam = tam.Map<Models.Domain.Tam, Models.Data.Tam>();
            dataTam.IsCurrent = true;
            result.Add(dataTam);

            return result;
        }

        public static DateTime FromUnixTime(this long unixTime)
        {
            // Treats unixTime as a count of seconds after AppConfiguration.EPOCH_UTC; for example,
            // 90 gives one minute and thirty seconds after it.
            return AppConfiguration.EPOCH_UTC.AddSeconds(unixTime);
        }

        public static List<Models.Domain.Tam> ToDomain(this IEnumerable<Models.Data.Tam> tams)
        {
            var result = new List<Models.Domain.Tam>();
            foreach (var item in tams)
            {
                var t = item.Map<Models.Data.Tam, Models.Domain.Tam>();
                result.Add(t);
            }
            return result;
        }

        public static List<Models.Domain.Tam> ToDomain(this List<IBLEDevice> source)
        {
            var result = new List<Models.Domain.Tam>();
            foreach (var item in source)
            {
                var t = item.Map<IBLEDevice, Models.Domain.Tam>();
                result.Add(t);
            }
            return result;
        }

        // https://www.bluetooth.com/specifications/assigned-numbers/service-discovery
        public static string ToUuid(this string value)
        {
            // Normalises a hex string for comparison by dropping hyphens and lower-casing, so
            // "AB-CD-EF" becomes "abcdef".
            return value.Replace("-", "").ToLower();
        }

        /// <summary>
        /// Only complete or incomplete 128-bit UUID list records with data are checked; all other
        /// record types return false.
        /// </summary>
        public static bool IsTamService(this AdvertisementRecord value)
        {
            // Standard and 128 bit uuids
            if ((value.Type == AdvertisementRecordType.UuidsComplete128Bit || value.Type == AdvertisementRecordType.UuidsIncomplete128Bit) && value.Data.Count() > 0)
            {
                var uuid = "14839ac4-7d7e-415c-9a42-167340cf2339".ToUuid();
                // BitConverter.ToString renders the bytes in record order as upper-case hex joined
                // by hyphens, and ToUuid normalises both sides so only the hex digits are
                // compared.
                return BitConverter.ToString(value.Data).ToUuid().Equals(uuid);
            }

            return false;
        }

        /// <summary>
        /// A record counts as a MAC address when it is manufacturer-specific data whose length is
        /// exactly DataPacketConstants.MacAddressByteSize. The bytes themselves are not inspected.
        /// </summary>
        public static bool IsMacAddress(this AdvertisementRecord value)
        {
            // Manufacturer FF and 6 bytes [XX-XX-XX-XX-XX-XX]
            if (value.Type == AdvertisementRecordType.ManufacturerSpecificData && value.Data.Count() == DataPacketConstants.MacAddressByteSize)
            {
                return true;
            }

            return false;
        }

        public static string ToMACAddress(this IDevice source)
        {
            // Falls back to the native device's string form when no advertisement record looks
            // like a MAC address.
            var result = source.NativeDevice.ToString();
            foreach (var item in source.AdvertisementRecords)
            {
                if (IsMacAddress(item))
                {
                    // The first matching record wins. Bytes 0x01,0x02,0x03,0x0A,0x0B,0x0C become
                    // "01:02:03:0A:0B:0C".
                    result = BitConverter.ToString(item.Data).Replace("-", ":");
                    break;
                }
            }
            return result;
        }

        #region SR

        /// <summary>
        /// Copies each data alarm into a new domain alarm in the same order. Only AlarmTime is
        /// converted to local time, and CreateDateTime is copied as is.
        /// </summary>
        public static List<Models.Domain.BeaconAlarm> ToDomain(this List<Models.Data.BeaconAlarm> source)
        {
            var result = new List<Models.Domain.BeaconAlarm>();

            foreach (var item in source)
            {
                var alarm = new Models.Domain.BeaconAlarm
                {
                    BeaconId = item.BeaconId,
                    AlarmType = item.AlarmType,
                    AlarmValue = item.AlarmValue,
                    AlarmTime = item.AlarmTime.ToLocalTime(),
                    CreateDateTime = item.CreateDateTime
                };

                result.Add(alarm);
            }

            return result;
        }



        /// Returns a Data Beacon from a Domain BaseDevice
        public static Models.Data.Beacon ToData(this Models.Domain.BaseDevice baseDevice)
        {
            Models.Data.Beacon result = null;
            // The switch is driven by DeviceTypeId, so the object's concrete class must match it
            // for the cast below to yield an instance. Any other type id returns null.
            var type = baseDevice.DeviceType.DeviceTypeId;

            switch (type)
            {
                case DeviceTypeEnum.BeaconII:
                    var beac = baseDevice as Models.Domain.BeaconII;
                    result = beac.Map<Models.Domain.BeaconII, Models.Data.Beacon>();
                    // Each data beacon receives the device's Tam as a one-element list flagged
                    // current.
                    result.Tams = beac.Tam.ToData();
                    break;
                case DeviceTypeEnum.Seal:
                    var seal = baseDevice as Models.Domain.SealBeacon;
                    result = seal.Map<Models.Domain.SealBeacon, Models.Data.Beacon>();
                    result.Tams = seal.Tam.ToData();
                    break;
                default:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Maps each data reading to the requested reading type T, keeping source order.
        /// </summary>
        public static List<T> ToDomain<T>(this List<Models.Data.BeaconReading> source) where T : BaseReading
        {
            var result = new List<T>();

            foreach (var item in source)
            {
                var reading = item.Map<Models.Data.BeaconReading, T>();

                result.Add(reading);
            }

            return result;
        }

        /// Returns a domain battery status vo from the ble payloads
        public static BatteryStatusEnum ToDomain(this BatteryVoltagePayload source)
        {
            // Battery payloads use the full-range interval when scaling the raw byte, and the
            // resulting voltage is then bucketed into a status.
            return source.BatteryVoltage.ToBatteryVoltage(fullRange: true).ToBatteryStatus();
        }

        /// Conversion based on beacon 2 specs
        public static double ToBatteryVoltage(this byte source, bool fullRange = false)
        {
            // fullRange chooses which raw interval spans the BatteryLow–BatteryHigh voltage band.
            var max = fullRange ? AppConfiguration.Transformations.BatteryIntervalFull : AppConfiguration.Transformations.BatteryInterval;
            // Linear scale: a raw value of 0 gives BatteryLow, and a raw value equal to max gives
            // BatteryHigh. Raw values above max go beyond BatteryHigh, because nothing clamps
            // them.
            return ((AppConfiguration.Transformations.BatteryHigh - AppConfiguration.Transformations.BatteryLow) / max) * source + AppConfiguration.Transformations.BatteryLow;
        }

        /// Domain battery logic
        public static BatteryStatusEnum ToBatteryStatus(this double source)
        {
            // Thresholds are tested from the top down, and the first one the voltage reaches picks
            // the status. Any voltage below LowThreshold ends up None.
            var result = BatteryStatusEnum.None;

            if (source >= AppConfiguration.Battery.HighThreshold)
            {
                result = BatteryStatusEnum.High;
            }
            else if (source >= AppConfiguration.Battery.MediumThreshold)
            {
                result = BatteryStatusEnum.Medium;
            }
            else if (source >= AppConfiguration.Battery.LowThreshold)
            {
                result = BatteryStatusEnum.Low;
            }
            else if (source < AppConfiguration.Battery.NoneThreshold)
            {
                result = BatteryStatusEnum.None;
            }

            return result;
        }

        /// Returns a domain value from the ble payload
        public static TimeSpan ToDomain(this ClockDataPayload source)
        {
            // The clock payload carries whole seconds, which become a TimeSpan of the same length.
            return TimeSpan.FromSeconds(source.ClockTimeInSeconds);
        }

        /// Returns a payload object from a domain object
        public static ClockDataPayload ToPayload(this TimeSpan source)
        {
            // The cast drops fractional seconds, so 90.7 seconds is sent as 90.
            return new ClockDataPayload
            {
                ClockTimeInSeconds = (uint)source.TotalSeconds
            };
        }

        /// Domain signal strength logic
        public static SignalStatusEnum ToSignalStatus(this int source)
        {
            var result = SignalStatusEnum.None;

            // Strict greater-than comparisons: -50 gives Hundred, while exactly -55 falls to
            // Eighty. Anything at or below -80 gives Twenty.
            if (source > -55)
            {
                result = SignalStatusEnum.Hundred;
            }
            else if (source > -62)
            {
                result = SignalStatusEnum.Eighty;
            }
            else if (source > -70)
            {
                result = SignalStatusEnum.Sixty;
            }
            else if (source > -80)
            {
                result = SignalStatusEnum.Forty;
            }
            else
            {
                result = SignalStatusEnum.Twenty;
            }

            return result;
        }

        /// Returns a ConfigDataPayload, DateTimePayload, TimeZonePayload, et al.. from the device payload
        public static T ToPayload<T>(this BaseDevice device) where T : class
        {
            // For a reference type T this starts as null, and it stays null for any device type
            // other than BeaconII or Seal.
            var result = default(T);
            var type = device.DeviceType.DeviceTypeId;

            switch (type)
            {
                case DeviceTypeEnum.BeaconII:
                    // The direct cast throws if the device's class does not match its
                    // DeviceTypeId, unlike the as-cast used in ToData.
                    result = ((Models.Domain.BeaconII)device).Map<Models.Domain.BeaconII, T>();
                    break;
                case DeviceTypeEnum.Seal:
                    result = ((Models.Domain.SealBeacon)device).Map<Models.Domain.SealBeacon, T>();
                    break;
                default:
                    break;
            }
            return result;
        }

        #endregion
    }
}
