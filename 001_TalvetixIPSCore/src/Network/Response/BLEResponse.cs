/*
 * Carries the outcome of a Bluetooth LE operation as a ResultEnum plus the signal status seen at
 * the time. BLEPayloadResponse adds a typed payload. IsSuccess is derived from Result and is not
 * stored.
 */
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.Network.Response
{
    public class BLEResponse
    {
        private ResultEnum _result;
        private SignalStatusEnum _signalStatus;

        public BLEResponse()
        {
            // A bare response starts as a failure, so callers must set Result explicitly to report
            // success. The other constructors leave SignalStatus at the enum's default value.
            Result = ResultEnum.Failure;
            SignalStatus = SignalStatusEnum.None;

        }

        public BLEResponse(bool success)
        {
            Result = success.ToResult();
        }

        public BLEResponse(ResultEnum result)
        {
            Result = result;
        }

        /// <summary>
        /// Copies only Result; SignalStatus and any payload of the source are not carried over.
        /// </summary>
        public BLEResponse(BLEResponse other)
        {
            Result = other.Result;
        }

        public ResultEnum Result
        {
            get { return _result; }
            set { _result = value; }
        }

        public SignalStatusEnum SignalStatus
        {
            get { return _signalStatus; }
            set { _signalStatus = value; }
        }

        public bool IsSuccess
        {
            get { return Result.IsSuccess();}
        }
    }

    public class BLEPayloadResponse<P> : BLEResponse
    {
        private P _payload;

        /// <summary>
        /// Chains to the parameterless base constructor, so a new empty payload response reports
        /// Failure until a result is set.
        /// </summary>
        public BLEPayloadResponse() { }

        public BLEPayloadResponse(ResultEnum result) : base(result) { }

        public BLEPayloadResponse(ResultEnum result, P payload) : base(result)
        {
            Payload = payload;
        }

        /// <summary>
        /// A payload alone implies success; the base constructor first sets Failure and this
        /// overrides it.
        /// </summary>
        public BLEPayloadResponse(P payload)
        {
            Payload = payload;
            Result = ResultEnum.Success;
        }

        public void SetResult(ResultEnum result, P payload)
        {
            Result = result;
            Payload = payload;
        }

        public P Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }
    }
}
