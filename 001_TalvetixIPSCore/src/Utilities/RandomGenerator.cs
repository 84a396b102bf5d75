/*
 * Static helpers that draw random enum members, booleans, numbers and dates from one Random,
 * seeded from the clock when the class loads.
 */
using System;
using System.Linq;

namespace Talvetix.IPS.Core.Utilities
{
    public static class RandomGenerator
    {
        static Random _random = new Random(Convert.ToInt32(DateTime.Now.Ticks / Int32.MaxValue));

        /// <summary>
        /// Picks evenly among the values Enum.GetValues returns, so T must be an enum type.
        /// </summary>
        public static T Of<T>()
        {
            var values = Enum.GetValues(typeof(T));
            return (T)values.GetValue(_random.Next(values.Length));
        }

        /// <summary>
        /// A draw below minimum is raised to minimum, which makes minimum more likely than any
        /// single member above it.
        /// </summary>
        public static T Of<T>(T minimum) where T : IComparable
        {
            var values = Enum.GetValues(typeof(T));
            var result = (T)values.GetValue(_random.Next(values.Length));

            if (result.CompareTo(minimum) < 0)
            {
                result = minimum;
            }

            return result;
        }

        /// <summary>
        /// values must include the integer value of at least one member of T, because the loop ends
        /// only on a match.
        /// </summary>
        public static T In<T>(params int[] values)
        {
            var enumValues = Enum.GetValues(typeof(T));

            bool condition = false;

            var result = (T)enumValues.GetValue(_random.Next(enumValues.Length));

            do
            {
                condition = values.Contains(Convert.ToInt32(result));

                if (!condition)
                {   // didn't match, lets try again
                    result = (T)enumValues.GetValue(_random.Next(enumValues.Length));
                }
            }
            while (!condition);

            return result;
        }

        /// <summary>
        /// Next(0, 2) yields 0 or 1, so true and false have even odds.
        /// </summary>
        public static bool Boolean()
        {
            return _random.Next(0, 2) > 0;
        }

        /// <summary>
        /// Example: 10 to 20 with a draw of 0.25 gives 12.5; the draw is below 1, so maxValue
        /// itself is not reached.
        /// </summary>
        public static double Range(double minValue, double maxValue)
        {
            var result = _random.NextDouble();

            return minValue + (result * (maxValue - minValue));
        }

        /// <summary>
        /// maxValue is exclusive: Range(1, 4) returns 1, 2 or 3.
        /// </summary>
        public static int Range(int minValue, int maxValue)
        {
            return _random.Next(minValue, maxValue);
        }


        /// <summary>
        /// Adds a whole number of hours below the span's total hours, truncated. A 10-hour span
        /// gives 0 to 9 hours later, a span under two hours gives startDate, and an endDate before
        /// startDate makes Next throw.
        /// </summary>
        public static DateTime Range(DateTime startDate, DateTime endDate)
        {
            return startDate.AddHours(_random.Next(0, (int)(endDate - startDate).TotalHours));
        }
    }
}
