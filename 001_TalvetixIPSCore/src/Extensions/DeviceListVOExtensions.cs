/*
 * Filters device summaries by a query, case-insensitively through ContainsEx: paired devices match
 * on TagName and unpaired ones on RadioId.
 */
using System.Collections.Generic;
using Talvetix.IPS.Core.Models.VO;
using System.Linq;

namespace Talvetix.IPS.Core.Extensions
{
    public static class DeviceListVOExtensions
    {
        public static List<DeviceSummaryVO> Search(this List<DeviceSummaryVO> list, string query)
        {
            // A null or empty query returns the same list instance, not a copy.
            if (string.IsNullOrEmpty(query))
                return list;

            return list.Where(d =>
            (d.Paired && !string.IsNullOrEmpty(d.TagName) && d.TagName.ContainsEx(query)) ||
            (!d.Paired && !string.IsNullOrEmpty(d.RadioId) && d.RadioId.ContainsEx(query))).ToList();
        }
    }
}
