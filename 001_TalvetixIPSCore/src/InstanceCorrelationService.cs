using Talvetix.IPS.Core.Contracts.Network;
using Talvetix.IPS.Core.Network;

namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Instance correlation service.
    /// </summary>
	public class InstanceCorrelationService : IInstanceCorrelationService
    {
        #region Private Data Members

        private SequentialByteGenerator _instanceIdGenerator;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InstanceCorrelationService"/> class.
        /// </summary>
        public InstanceCorrelationService()
        {
            // One generator per service instance, so ids are sequential only within the same
            // registered instance.
            _instanceIdGenerator = new SequentialByteGenerator();
        }

        #endregion

        #region Public  Methods

        /// <summary>
        /// Returns a single byte, so ids come from a range of at most 256 values.
        /// </summary>
        public byte GetNextInstanceId()
        {
            return _instanceIdGenerator.GetNextValue();
        }

        #endregion
    }
}
