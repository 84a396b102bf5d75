using System;
using Talvetix.IPS.Core.Models.VO;
namespace Talvetix.IPS.Core.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Used to check if the contains operation works in all countries
        /// https://developer.xamarin.com/guides/xamarin-forms/app-fundamentals/localization/#Internationalization_of_Char_and_String_Values__
        /// </summary>
        /// <param name="value">Value.</param>
        /// <param name="query">Query.</param>
        public static bool ContainsEx(this string value, string query)
        {
            // Culture-aware and case-insensitive. A blank query never matches, and a null value
            // throws.
            return !string.IsNullOrWhiteSpace(query) && value.IndexOf(query, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        /// <summary>
        /// The placeholder item of a selection list has the id SELECT; a real item never does.
        /// </summary>
        public static bool IsDefaultCustomerId(this string id)
        {
            return id == ItemVO.SELECT;
        }

        public static bool IsDefaultPlantId(this string id)
        {
            return id == ItemVO.SELECT;
        }

        public static bool IsDefaultUnitId(this string id)
        {
            return id == ItemVO.SELECT;
        }
    }
}
