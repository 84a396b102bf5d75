/*
 * Fills a Tam domain object from a scanned BLE device for ExpressMapper. It reuses the Tam the
 * mapping context already holds and creates one only when that is null.
 */
using System;
using ExpressMapper;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;

namespace Talvetix.IPS.Core.Models.Mapping
{
    /// <summary>
    /// Class IBLEDeviceToTamMapper.
    /// </summary>
    public class IBLEDeviceToTamMapper : ICustomTypeMapper<IBLEDevice, Tam>
    {
        /// <summary>
        /// Maps the specified BLE services.
        /// </summary>
        /// <param name="context">The services.</param>
        /// <returns>Tam.</returns>
        public Tam Map(IMappingContext<IBLEDevice, Tam> context)
        {
            // One timestamp serves both fields. A new Tam gets equal create and update times,
            // while a reused Tam keeps its create time and only has its update time refreshed.
            var dateTime = DateTime.Now;
            if (context.Destination == null)
            {
                context.Destination = new Tam { CreateDateTime = dateTime };
            }
            context.Destination.RadioId = context.Source.Device.Id.ToString();
            context.Destination.SerialNumber = string.Empty;
            context.Destination.MACAddress = context.Source.Device.ToMACAddress();
            context.Destination.SignalStatus = context.Source.Device.Rssi.ToSignalStatus();
            context.Destination.DeviceType = context.Source.DeviceType.ToDomain();
            context.Destination.UpdateDateTime = dateTime;
            return context.Destination;
        }
    }
}
