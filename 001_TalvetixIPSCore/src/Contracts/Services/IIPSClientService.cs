/*
 * Client for the IPS service. It fetches customers with no arguments, and plants, units and
 * equipment for an IPSRequest. It also uploads a file, with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

using Talvetix.IPS.Core.Models.IPS;

namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface IIPSClientService
    {
        Task<CustomerList> GetCustomers();
        Task<EquipmentList> GetEquipment(IPSRequest request);
        Task<PlantList> GetPlants(IPSRequest request);
        Task<UnitList> GetUnits(IPSRequest request);
        Task<bool> UploadFile(IPSRequest request, CancellationToken token);
    }
}
