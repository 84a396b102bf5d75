/*
 * Wraps one packet's raw bytes and interprets them lazily. The leading ushort is parsed by a
 * SequenceConverter that is built on first use and cached; it supplies the instance ID, the
 * sequence ID and the end-of-sequence flag. The last byte is treated as the checksum, which
 * IsValid checks once and then remembers. GetDataBytes gives the bytes that deserializers read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public class DataPacket : IDataPacket {
        public Func<IList<byte>, bool> _validator;
        private List<byte> _bytes = new List<byte>();
        private bool? _isValid;
        private SequenceConverter _sequenceConverter;

        /// <summary>
        /// Throws ArgumentNullException for null input and copies the bytes, so later changes to
        /// the caller's collection do not reach the packet. InstanceID is read only when at least
        /// two bytes exist; shorter packets keep 0.
        /// </summary>
        public DataPacket(IEnumerable<byte> bytes) {
            if (bytes == null) {
                throw new ArgumentNullException(nameof(bytes));
            }

            _bytes = new List<byte>(bytes);
            if (_bytes.Count >= sizeof(ushort)) {
                InstanceID = SequenceConverter.InstanceID;
            }
        }

        public DataPacket(OperationCodeEnum operationCode, IEnumerable<byte> bytes) : this(bytes) {
            OperationCode = operationCode;
        }

        public DataPacket(OperationCodeEnum operationCode, IEnumerable<byte> bytes, BeaconTypeEnum deviceType) : this(operationCode, bytes) {
            DeviceType = deviceType;
        }

        public BeaconTypeEnum DeviceType { get; set; }

        public OperationCodeEnum OperationCode { get; set; }

        public bool IsEndOfSequencePacket {
            get {
                return SequenceConverter.IsEndOfSequence;
            }
        }

        public byte InstanceID { get; set; }

        public ushort SequenceID {
            get {
                // Operations without a multi-part response report FirstSequenceID (1) without
                // parsing the bytes.
                if (OperationCode.HasMultiPartResponse()) {
                    return SequenceConverter.SequenceID;
                }

                return DataPacketConstants.FirstSequenceID;
            }
        }

        public IEnumerable<byte> GetRawBytes() {
            return _bytes;
        }

        /// <summary>
        /// The trailing checksum byte is always dropped. For modify operations or the first packet,
        /// bytes are kept from index 0. Otherwise, or when skipLeadingNetworkBytes is true, the
        /// 2-byte sequence field is skipped too. For example, a 20-byte packet gives 19 bytes in
        /// the first case and 17 in the second.
        /// </summary>
        public IEnumerable<byte> GetDataBytes(bool skipLeadingNetworkBytes = false) {
            const int trailingNetworkBytesCount = 1;   // checksum

            if (skipLeadingNetworkBytes == false && (OperationCode.IsModifyOperation() || this.IsFirst())) {
                const int leadingNetworkBytesCount = 0;

                var count = _bytes.Count - leadingNetworkBytesCount - trailingNetworkBytesCount;
                return _bytes.Skip(leadingNetworkBytesCount).Take(count);
            } else {
                const int leadingNetworkBytesCount = sizeof(ushort);    // sequence ID
                var count = _bytes.Count - leadingNetworkBytesCount - trailingNetworkBytesCount;
                return _bytes.Skip(leadingNetworkBytesCount).Take(count);
            }
        }

        /// <summary>
        /// The result is computed on the first call and cached, so assigning Validator afterwards
        /// does not change what IsValid returns.
        /// </summary>
        public bool IsValid() {
            if (!_isValid.HasValue) {
                _isValid = Validator.Invoke(_bytes);
            }

            return _isValid.Value;
        }

        public Func<IList<byte>, bool> Validator {
            get {
                return _validator ?? DataPacketExtensions.ValidateChecksum;
            }
            set {
                _validator = value;
            }
        }

        private SequenceConverter SequenceConverter {
            get {
                if (_sequenceConverter == null) {
                    _sequenceConverter = SequenceConverter.FromNetworkOrderedBytes(_bytes);
                }

                return _sequenceConverter;
            }
        }
    }
}
