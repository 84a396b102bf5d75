/*
 * Converts a device reported in metric units. A metric BeaconII or Seal device is passed to the
 * resolved IInboundConversionService's ConvertBeacon and replaced by the device it returns;
 * devices in other units come back as the same object. The generic overload wraps this for callers
 * that hold a derived type.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Platform;
using System;

namespace Talvetix.IPS.Core.Utilities
{
    public class UnitsOfMeasureHelper
    {
        public static BaseDevice ConvertToBaseUnitIfNeeded(BaseDevice device)
        {
            var inboundConversionService = Mvx.Resolve<IInboundConversionService>();

            if (device.UnitOfMeasure == UnitsOfMeasureEnum.Metric)
            {
                BaseDevice newDevice = null;

                // Dispatch is on DeviceTypeId, not on the runtime type, and a Seal id is cast to
                // SealBeacon. A metric device with any other type id throws
                // InvalidOperationException.
                switch (device.DeviceType.DeviceTypeId)
                {
                    case DeviceTypeEnum.BeaconII:
                        {
                            newDevice = inboundConversionService.ConvertBeacon(device as BeaconII);
                        }
                        break;
                    case DeviceTypeEnum.Seal:
                        {
                            newDevice = inboundConversionService.ConvertBeacon(device as SealBeacon);
                        }
                        break;
                    default:
                        {
                            throw new InvalidOperationException("Unknown device type encountered while trying to convert to base unit.");
                        }
                }

                device = newDevice;
            }

            return device;
        }

        /// <summary>
        /// The same conversion for a caller that holds the device as its own type.
        /// </summary>
        public static T ConvertToBaseUnitIfNeeded<T>(T device) where T : BaseDevice
        {
            // The converted device must be a T, or this cast throws InvalidCastException.
            return (T)ConvertToBaseUnitIfNeeded((BaseDevice)device);
        }
    }
}
