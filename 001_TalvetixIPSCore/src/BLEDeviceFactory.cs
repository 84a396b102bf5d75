/*
 * Wraps Plugin.BLE IDevice objects in BLEDevice instances, passing each one the correlation and
 * compression services this factory was built with.
 */
using Talvetix.IPS.Core.Contracts.Factories;
using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Network.Session;
using Talvetix.IPS.Core.Services;
using Plugin.BLE.Abstractions.Contracts;

namespace Talvetix.IPS.Core
{
    public class BLEDeviceFactory : IBLEDeviceFactory
    {
        #region Private Data Members

        private IInstanceCorrelationService _instanceCorrelationService;
        private ICompressionService _compressionService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BLEDeviceFactory"/> class.
        /// </summary>
        public BLEDeviceFactory(IInstanceCorrelationService instanceCorrelationService, ICompressionService compressionService)
        {
            _instanceCorrelationService = instanceCorrelationService;
            _compressionService = compressionService;
        }

        #endregion

        #region IBLEDeviceFactory Implementation

        public IBLEDevice GetBLEDevice(IDevice device)
        {
            // A new BLEDevice is built on every call, even for the same IDevice. Every device made
            // by this factory gets the same two service references.
            return new BLEDevice(_instanceCorrelationService, _compressionService, device);
        }

        #endregion
    }
}
