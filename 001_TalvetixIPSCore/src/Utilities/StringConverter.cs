/*
 * Converts values of a fixed set of simple types to and from invariant-culture strings, so text
 * written by ToString reads back with FromString on any locale. IsSupported defines that set, and
 * both directions throw NotSupportedException for any other type. DateTime is written in the
 * round-trip "o" format and parsed with RoundtripKind, which keeps its Kind.
 */
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.Utilities
{
    // adapted from Xamarin.Forms
    // https://github.com/xamarin/Xamarin.Forms/blob/master/Xamarin.Forms.Core/Settings.cs

    public static class StringConverter
    {
        /// <summary>
        /// The support check uses the runtime type, so a null reference value throws
        /// NullReferenceException before that check is reached.
        /// </summary>
        public static string ToString<T>(T value)
        {
            Type type = value.GetType();

            if (!IsSupported(type))
            {
                throw new NotSupportedException(type.ToString());
            }

            // Decimal and DateTime get their own branches; every other type goes through
            // Convert.ToString with the invariant culture, so 1.5 becomes "1.5" and not "1,5".
            if (value is decimal)
            {
                return Convert.ToString(Convert.ToDecimal(value), CultureInfo.InvariantCulture);
            }
            else if (value is DateTime)
            {
                return Convert.ToDateTime(value).ToString("o");
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// defaultValue is returned only when no branch sets a result, which happens for a null
        /// string when T is String. For the numeric and Boolean types, Convert maps null to 0 or
        /// false instead. Malformed text throws the parse exception and does not fall back to
        /// defaultValue.
        /// </summary>
        public static T FromString<T>(string stringValue, T defaultValue = default(T))
        {
            Type type = typeof(T);

            if (!IsSupported(type))
            {
                throw new NotSupportedException(type.ToString());
            }

            Object result = null;

            if (type == typeof(Boolean))
            {
                result = Convert.ToBoolean(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Byte))
            {
                result = Convert.ToByte(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Decimal))
            {
                result = Convert.ToDecimal(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Double))
            {
                result = Convert.ToDouble(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(DateTime))
            {
                // RoundtripKind restores the UTC or local Kind that the "o" format wrote.
                result = DateTime.Parse(stringValue, null, DateTimeStyles.RoundtripKind);
            }
            else if (type == typeof(Guid))
            {
                result = Guid.Parse(stringValue);
            }
            else if (type == typeof(Int32))
            {
                result = Convert.ToInt32(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(Int64))
            {
                result = Convert.ToInt64(stringValue, CultureInfo.InvariantCulture);
            }
            else if (type == typeof(String))
            {
                result = stringValue;
            }

            if (result == null)
            {
                return defaultValue;
            }

            return (T)result;
        }

        public static bool IsSupported(Type type)
        {
            if (type == typeof(Boolean) || type == typeof(Byte) || type == typeof(DateTime) || type == typeof(Decimal) || type == typeof(Double) ||
                type == typeof(Guid) || type == typeof(Int32) || type == typeof(Int64) || type == typeof(String))
                return true;

            return false;
        }
    }
}
