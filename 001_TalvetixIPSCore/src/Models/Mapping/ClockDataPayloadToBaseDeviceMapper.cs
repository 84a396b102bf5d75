/*
 * Generic mapper that records a device's clock offset for any BaseDevice type. Device time and
 * current UTC are both measured as spans since AppConfiguration.EPOCH_UTC, and the stored
 * difference is now minus device time. For example, a device 5 seconds behind gives +5 s and one
 * ahead gives a negative span.
 */
using System;
using ExpressMapper;
using ExpressMapper.Extensions;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core.Models.Mapping
{
    public class ClockDataPayloadToBaseDeviceMapper<T> : ICustomTypeMapper<ClockDataPayload, T> where T : BaseDevice
    {
        public ClockDataPayloadToBaseDeviceMapper()
        {
        }

        public T Map(IMappingContext<ClockDataPayload, T> context)
        {
            // Read the device's clock datetime
            var deviceTime = context.Source.Map<ClockDataPayload, TimeSpan>();

            // Calculate the time difference between the current time and the device
            var currentTime = DateTime.UtcNow - AppConfiguration.EPOCH_UTC ;
	        context.Destination.ClockTimeDifference = currentTime - deviceTime;

            return context.Destination;
        }
    }
}
