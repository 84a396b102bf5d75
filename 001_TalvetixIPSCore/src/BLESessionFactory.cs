/*
 * Creates BLE sessions that have already begun. Each GetSession overload resolves an IBLESession
 * from the MvvmCross container, copies connection details from a Tam when one is given, and awaits
 * BeginSession before returning the session.
 */
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Models.Domain;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Contracts.Factories;

namespace Talvetix.IPS.Core
{
    public class BLESessionFactory : IBLESessionFactory
    {
        public BLESessionFactory() { }

        public async Task<IBLESession> GetSession(CancellationToken token = default(CancellationToken))
        {
            IBLESession session = Mvx.Resolve<IBLESession>();
            // With no Tam, BeginSession receives a null radio id, and none of the connection
            // properties are set here.
            await session.BeginSession(null, token);
            return session;
        }

        public async Task<IBLESession> GetSession(Tam tam, CancellationToken token = default(CancellationToken))
        {
            IBLESession session = Mvx.Resolve<IBLESession>();
            session.DeviceType = tam.DeviceType.ToNetwork();
            session.MacAddress = tam.MACAddress;
            // The Tam's serial number serves as the pairing code, and all three properties are
            // assigned before BeginSession runs.
            session.PairingCode = tam.SerialNumber;
            await session.BeginSession(tam.RadioId, token);
            return session;
        }

        public async Task<IBLESession> GetSession(BaseDevice device, CancellationToken token = default(CancellationToken))
        {
            IBLESession session = Mvx.Resolve<IBLESession>();
            // device.Tam must be non-null, because it supplies the MAC, the pairing code and the
            // radio id.
            session.DeviceType = device.DeviceType.DeviceTypeId.ToNetwork();
            session.MacAddress = device.Tam.MACAddress;
            session.PairingCode = device.Tam.SerialNumber;
            await session.BeginSession(device.Tam.RadioId, token);
            return session;
        }
    }
}
