using System;
using System.Collections.Generic;

namespace Talvetix.IPS.Core.Extensions
{
    public static class ValueExtensions
    {
        /// <summary>
        /// Runs the action on each item, in order.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
            {
                action(item);
            }
        }

        /// <summary>
        /// An alarm time of 0 means no alarm.
        /// </summary>
        public static bool InAlarm(this long alarmTime)
        {
            return alarmTime != 0;
        }
    }
}
