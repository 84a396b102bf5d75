/*
 * Pairs a DeviceListSummaryFilterEnum value with display text to form one device list filter
 * choice.
 */
using System;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.Models.Utilities
{
    public class DeviceListFilter
    {
        public String Text { get; set; }
        public DeviceListSummaryFilterEnum Value { get; set; }

        public override string ToString()
        {
            return Text;
        }

        /// <summary>
        /// Only Value counts for equality and hashing, so filters with different Text but the same
        /// Value match.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj != null && Value == ((DeviceListFilter)obj).Value;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        /// <summary>
        /// Looks up Text using the enum member's name as the key.
        /// </summary>
        public static DeviceListFilter GetFilter(IMvxLanguageBinder binder, DeviceListSummaryFilterEnum value)
        {
            return new DeviceListFilter
            {
                Value = value,
                Text = binder.GetText(value.ToString())
            };
        }
    }
}
