/*
 * Seeds mock data; callers through this interface must pass all three counts.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core
{
        public interface IMockDataRepository
    {
        Task InitializeMockData(int tamQuantity, int beaconPairedQuantity, int beaconAlarmQuantity);
    }

}
