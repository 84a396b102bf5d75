/*
 * Rebuilds one response packet from numbered network packets. Packets go into slots by SequenceID.
 * Contiguous slots from 1 have their data bytes appended to a batch buffer, and committing a batch
 * moves those bytes to a commit buffer and frees the slots. The next batch can then start again at
 * sequence 1. GetAssembledDataPacket commits a finished batch, strips the end-of-packet marker and
 * everything after it, and appends a fresh checksum. The result takes its device type, operation
 * code and instance ID from the first packet ever added.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talvetix.IPS.Core.Network
{
    public class DataPacketResponseAssembler
    {
        private const string BatchInProgress = "Batch in progress. Commit or abandon required.";
        private const string MissingPackets = "Network packets are missing or invalid.";

        /// <summary>
        /// Slots indexed by SequenceID - 1. Out-of-range or repeated IDs throw on Add.
        /// </summary>
        readonly OrderedDataPacketList _dataPackets = new OrderedDataPacketList(DataPacketConstants.NetworkPacketBatchCount);
        /// <summary>
        /// Batch bytes from the current slots; committed bytes from earlier batches accumulate in
        /// _commitBuffer until the final packet is built.
        /// </summary>
        readonly List<byte> _batchBuffer = new List<byte>(DataPacketConstants.NetworkPacketBatchSize);
        readonly List<byte> _commitBuffer = new List<byte>(DataPacketConstants.LargeDataSize);
        /// <summary>
        /// The first packet added. ResetBatch never clears it, so it also decides, for later
        /// batches, whether a multi-part response is expected.
        /// </summary>
        IDataPacket _referenceDataPacket;
        /// <summary>
        /// Dirty flag set by every Add so AssembleBatchBuffer only walks the slots when something
        /// new arrived.
        /// </summary>
        bool _dataPacketsNeedToBeAssembled;
        /// <summary>
        /// Becomes true from a packet's end-of-sequence flag, or when the end marker is found in
        /// the received bytes.
        /// </summary>
        bool _lastDataPacketHasBeenReceived;
        /// <summary>
        /// Limits the search for a marker split across the commit/batch seam to once per batch.
        /// </summary>
        bool _haveCheckedForLastDataPacketAcrossBatches;

        public DataPacketResponseAssembler()
        {
        }

        public DataPacketResponseAssembler(IDataPacket dataPacket)
        {
            AddDataPacket(dataPacket);
        }

        public DataPacketResponseAssembler(IEnumerable<IDataPacket> dataPackets)
        {
            AddDataPackets(dataPackets);
        }

        public void AddDataPacket(IDataPacket dataPacket)
        {
            if (_referenceDataPacket == null)
            {
                _referenceDataPacket = dataPacket;
            }
            _dataPackets.Add(dataPacket);
            _dataPacketsNeedToBeAssembled = true;

            if (dataPacket.IsEndOfSequencePacket)
            {
                _lastDataPacketHasBeenReceived = true;
            }
        }

        public void AddDataPackets(IEnumerable<IDataPacket> packets)
        {
            foreach (var item in packets)
            {
                AddDataPacket(item);
            }
        }

        public IDataPacket GetAssembledDataPacket()
        {
            AssembleBatchBuffer();
            // A batch that already holds the last packet is committed here, so a response fits in
            // one call without an explicit CommitBatch.
            TryAutoCommitBatchBuffer();
            if (IsBatchInProgress())
            {
                throw new InvalidOperationException(BatchInProgress);
            }

            if (!IsComplete())
            {
                throw new InvalidOperationException(MissingPackets);
            }

            // remove the end-of-packet data, if any
            var endOfPacketIndex = FindEndOfPacket(_commitBuffer);
            if (endOfPacketIndex >= 0)
            {
                var byteCount = _commitBuffer.Count - endOfPacketIndex;
                _commitBuffer.RemoveRange(endOfPacketIndex, byteCount);
            }

            // new checksum byte
            _commitBuffer.Add(byte.MaxValue);
            _commitBuffer.CalculateChecksum(storeValue: true);

            var result = new DataPacket(_commitBuffer)
                {
                    DeviceType = _referenceDataPacket.DeviceType,
                    OperationCode = _referenceDataPacket.OperationCode,
                    InstanceID = _referenceDataPacket.InstanceID // FL-57
                };
            return result;
        }

        public bool IsComplete()
        {
            AssembleBatchBuffer();
            var result = HasSequentialDataPackets() && HasLastDataPacket();
            return result;
        }

        public bool HasData()
        {
            AssembleBatchBuffer();
            // Calling AssembleBatchBuffer first makes bytes from newly added packets count as
            // data.
            var result = ( _batchBuffer.Count != 0 ) || ( _commitBuffer.Count != 0 );
            return result;
        }

        public bool HasSequentialDataPackets()
        {
            var result = HasData() && _dataPackets.HasSequentialItems();
            return result;
        }

        public bool HasLastDataPacket()
        {
            // Once true the flag is sticky, and with no packet added yet the stored false is
            // returned.
            if ((_referenceDataPacket != null) && !_lastDataPacketHasBeenReceived)
            {
                // FL-52: only read operations can have multi-part responses
                if (_referenceDataPacket.OperationCode.HasMultiPartResponse())
                {
                    AssembleBatchBuffer();

                    // FL-52: tweak existing implementation to shorten the search for the end-of-packet
                    if (FindEndOfPacket(_batchBuffer) >= 0)
                    {
                        _lastDataPacketHasBeenReceived = true;
                    }
                    else if (!_haveCheckedForLastDataPacketAcrossBatches
                           && ( _batchBuffer.Count > 0 )
                           && ( _commitBuffer.Count > 0 ))
                    {
                        // A marker of length L may start in the tail of the committed bytes and
                        // end in the head of this batch. Up to L bytes from each side are joined
                        // and searched once.
                        _haveCheckedForLastDataPacketAcrossBatches = true;

                        var endPatternLength = DataPacketConstants.EndPattern.Length;
                        var commitBufferOffset = Math.Max(0, _commitBuffer.Count - endPatternLength);
                        var candidateAData = _commitBuffer.Skip(commitBufferOffset);

                        var batchBufferCount = Math.Min(_batchBuffer.Count, endPatternLength);
                        var candidateBData = _batchBuffer.Take(batchBufferCount);

                        var candidatePacket = candidateAData.Concat(candidateBData).ToArray();
                        _lastDataPacketHasBeenReceived = candidatePacket.ContainsEndOfPacket();
                    }
                }
                else
                {
                    // Single-part responses are complete as soon as any packet is present.
                    _lastDataPacketHasBeenReceived = true;
                }
            }
            return _lastDataPacketHasBeenReceived;
        }

        private static int FindEndOfPacket(IList<byte> bytes)
        {
            var backtrackByteCount = 20; // NOTE: Lazy but reasonable. Should not be necessary, but packets can be lost...
            var endOfPacketLength = DataPacketConstants.EndPattern.Length;
            // Only the last 20 + L bytes are searched, where L is the marker length; a marker
            // earlier in the buffer is not found.
            var searchIndex = Math.Max(0, bytes.Count - backtrackByteCount - endOfPacketLength);

            var result = bytes.FindEndOfPacket(searchIndex);
            return result;
        }

        public bool IsBatchInProgress()
        {
            var result = _dataPackets.Count > 0;
            return result;
        }

        public bool HasBatchLimitBeenReached()
        {
            var result = ( _dataPackets.Count >= _dataPackets.Capacity );
            return result;
        }

        public bool CanCommitBatch()
        {
            var result = IsBatchInProgress() && HasSequentialDataPackets();
            return result;
        }

        public void CommitBatch()
        {
            // With no batch in progress this only resets.
            if (IsBatchInProgress())
            {
                if (!HasSequentialDataPackets())
                {
                    throw new InvalidOperationException(MissingPackets);
                }

                AssembleBatchBuffer();
                // This must run before the AddRange below, because the seam search compares the
                // committed tail with the head of the uncommitted batch.
                _lastDataPacketHasBeenReceived = HasLastDataPacket();
                _commitBuffer.AddRange(_batchBuffer);
            }
            ResetBatch();
        }

        public void AbandonBatch()
        {
            ResetBatch();
        }

        /// <summary>
        /// The commit buffer, reference packet and last-packet flag survive, so later batches keep
        /// adding to the same response.
        /// </summary>
        private void ResetBatch()
        {
            _dataPackets.Clear();
            _batchBuffer.Clear();
            _haveCheckedForLastDataPacketAcrossBatches = false;
        }

        private void AssembleBatchBuffer()
        {
            if (!_dataPacketsNeedToBeAssembled)
            {
                return;
            }

            // IMPORTANT: Find and consume all contiguous valid packets
            foreach (var status in _dataPackets.GetItems())
            {
                if (status == null)
                {
                    break;
                }

                if (!status.HasBeenAssembled)
                {
                    IEnumerable<byte> packetBytes = null;

                    // IMPORTANT: Remove these header bytes only in the first packet of the sequence
                    if (status.Packet.IsFirst() && ( _commitBuffer.Count == 0 ) && ( _batchBuffer.Count == 0 ))
                    {
                        packetBytes = status.Packet.GetDataBytes(skipLeadingNetworkBytes: false);
                    }
                    else
                    {
                        packetBytes = status.Packet.GetDataBytes(skipLeadingNetworkBytes: true);
                    }

                    _batchBuffer.AddRange(packetBytes);
                    // Prevents a packet from being appended twice when the walk repeats after
                    // later additions.
                    status.HasBeenAssembled = true;
                }
            }

            _dataPacketsNeedToBeAssembled = false;
        }

        private void TryAutoCommitBatchBuffer()
        {
            if (IsBatchInProgress() && HasSequentialDataPackets() && HasLastDataPacket())
            {
                CommitBatch();
            }
        }

        /// <summary>
        /// Pairs a packet with its validity, captured once at construction, and with whether its
        /// bytes are already in the batch buffer.
        /// </summary>
        class Status
        {
            public Status(IDataPacket packet)
            {
                Packet = packet;
                IsValid = packet.IsValid();
            }
            public IDataPacket Packet { get; private set; }
            public bool IsValid { get; private set; }
            public bool HasBeenAssembled { get; internal set; }
        }

        /// <summary>
        /// Fixed-size slot array that checks for gaps without scanning. It keeps the sum of added
        /// sequence IDs and compares it with 1 + 2 + ... + count. Since IDs are distinct and at
        /// least 1, the sum equals that total only when the set is exactly {1..count}. IDs 1, 2, 3
        /// sum to 6 and pass; IDs 1 and 3 sum to 4, not 3, and fail.
        /// </summary>
        class OrderedDataPacketList
        {
            const string DuplicateSequence = "Duplicate SequenceID: {0}";
            const string SequenceOutOfRange = "{0}={1} is outside of the expected range [{2}..{3}]";

            Status[] _status;
            bool _isValid;
            int _checksum;
            int _count;
            readonly int _capacity;
            readonly int _maxChecksum;

            public OrderedDataPacketList(int capacity)
            {
                _capacity = capacity;
                _maxChecksum = GaussFormula(_capacity);
                Clear();
            }

            public int Capacity
            {
                get { return _capacity; }
            }

            public int Count
            {
                get { return _count; }
            }

            public void Add(IDataPacket dataPacket)
            {
                var sequence = dataPacket.SequenceID;
                var index = ( sequence - 1 );
                if ((index < 0) || ( _capacity <= index ))
                {
                    var message = string.Format(
                        SequenceOutOfRange,
                        "SequenceID", sequence, 1, _capacity);
                    throw new IndexOutOfRangeException(message);
                }
                if (_status[index] != null)
                {
                    var message = string.Format(DuplicateSequence, sequence);
                    throw new InvalidOperationException(message);
                }

                _status[index] = new Status(dataPacket);
                // One invalid packet makes HasSequentialItems false until Clear.
                _isValid &= dataPacket.IsValid();
                _checksum += sequence;
                _count++;
            }

            public void Clear()
            {
                _status = new Status[_capacity];
                _checksum = 0;
                _count = 0;
                _isValid = true;
            }

            public bool HasSequentialItems()
            {
                var result = _isValid && ( GaussFormula(_count) == _checksum );
                return result;
            }

            public IEnumerable<Status> GetItems()
            {
                // The array itself is returned, including null slots for missing IDs.
                return _status;
            }

            static int GaussFormula(int n)
            {
                return n * ( n + 1 ) / 2;
            }
        }
    }
}
