/*
 * Builds outgoing command messages that pair an operation code with an ordered list of boxed
 * parameters, and turns them into packet bytes. The static factories fix the parameter list for
 * each command. CommandRequestSerializer writes a header of size value, operation code and
 * instance ID, then each parameter in list order. The DataPacketSerializer base then appends the
 * footer byte and fills in the size and checksum.
 */
using System;

namespace Talvetix.IPS.Core.Network
{
    public class CommandRequest : DataMessage
    {
        /// <summary>
        /// Parameterless constructor satisfies the new() constraint on
        /// DataPacketSerializer&lt;T&gt;; it yields an Unknown operation with an empty parameter
        /// list.
        /// </summary>
        public CommandRequest()
            : this(OperationCodeEnum.Unknown)
        {
        }

        public CommandRequest(OperationCodeEnum operationCode)
            : this(operationCode, new object[0])
        {
        }

        /// <summary>
        /// The order of Parameters is the order the values are written on the wire.
        /// </summary>
        public CommandRequest(OperationCodeEnum operationCode, params object[] parameters)
        {
            OperationCode = operationCode;
            Parameters = parameters;
        }

        public object[] Parameters { get; private set; }

        /// <summary>
        /// Sends the day count as a single data byte.
        /// </summary>
        public static CommandRequest ForReadingData(byte days)
        {
            return new CommandRequest(OperationCodeEnum.ConfirmReadingData, days);
        }

        /// <summary>
        /// Two zero ushorts followed by the Success result code as one byte: 2 + 2 + 1 = 5 data
        /// bytes.
        /// </summary>
        public static CommandRequest ForReadingDataSuccess()
        {
            ushort hsn = 0;
            ushort exponentialHsn = 0;
            return new CommandRequest(OperationCodeEnum.ConfirmReadingData,
                hsn,
                exponentialHsn,
                Convert.ToByte(ResultCodeEnum.Success));
        }

        /// <summary>
        /// Same five-byte layout as the success reply, but the final byte carries the Failure
        /// result code.
        /// </summary>
        public static CommandRequest ForReadingDataFailure()
        {
            ushort hsn = 0;
            ushort exponentialHsn = 0;
            return new CommandRequest(OperationCodeEnum.ConfirmReadingData,
                hsn,
                exponentialHsn,
                Convert.ToByte(ResultCodeEnum.Failure));
        }

        /// <summary>
        /// A single ushort 1, written as two bytes in network order.
        /// </summary>
        public static CommandRequest ToResetPresenceOfLiquid()
        {
            ushort presenceOfLiquidReset = 1;
            return new CommandRequest(OperationCodeEnum.ResetPresenceOfLiquid,
                presenceOfLiquidReset);
        }

        /// <summary>
        /// Both branches send the MAC as six bytes. The first sends the pairing code as four
        /// pre-ordered bytes; the second sends it as a uint that the writer puts into network
        /// order. The branch is picked by comparing fixed firmware enum members, not by the
        /// arguments. A malformed MAC or code throws ArgumentException from the parsing helpers.
        /// </summary>
        public static CommandRequest ForPairing(string macAddress, string pairingCode)
        {
            if (Beacon2FirmwareEnum.B2_1_22R3.AndBelow())
            {
                var macBytes = macAddress.ToMacAddressBytes();
                var pairingBytes = pairingCode.ToPairingCodeBytes();
                return new CommandRequest(OperationCodeEnum.Pairing,
                    macBytes, pairingBytes);
            }
            else
            {
                var macBytes = macAddress.ToMacAddressBytes();
                var pairingValue = pairingCode.ToPairingCode();
                return new CommandRequest(OperationCodeEnum.Pairing,
                    macBytes, pairingValue);
            }
        }
    }

    public class CommandRequestSerializer : DataPacketSerializer<CommandRequest>
    {
        protected override void SerializeHeader(DataPacketWriter writer, CommandRequest message)
        {
            // Whatever this first value is, SerializeComplete later overwrites byte 0 with the
            // computed packet size.
            writer.Write(DataPacketConstants.RequestPacketSize);
            writer.Write((ushort)message.OperationCode);
            writer.Write(message.InstanceID); // FL-43
        }

        protected override void SerializeData(DataPacketWriter writer, CommandRequest message)
        {
            // Each parameter is matched on its exact runtime type, so an int or an enum value,
            // however small, reaches the throw. Multi-byte values go through DataPacketWriter in
            // network order, and byte arrays are copied one byte at a time.
            foreach (var item in message.Parameters)
            {
                if (item is byte)
                {
                    writer.Write(Convert.ToByte(item));
                }
                else if (item is ushort)
                {
                    writer.Write(Convert.ToUInt16(item));
                }
                else if (item is uint)
                {
                    writer.Write(Convert.ToUInt32(item));
                }
                else if (item is byte[])
                {
                    foreach (var subitem in ( item as byte[] ))
                    {
                        writer.Write(subitem);
                    }
                }
                else
                {
                    throw new InvalidOperationException(String.Format("Unsupported type: {0}", item.GetType()));
                }
            }
        }
    }
}
