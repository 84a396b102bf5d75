namespace Talvetix.IPS.Core.Network
{
	/// <summary>
	/// Interface for various network messages.
	/// </summary>
	public interface IDataMessage
	{
		/// <summary>
		/// Byte length of the message as it is sent.
		/// </summary>
		int NetworkSizeInBytes { get; set; }

		BeaconTypeEnum DeviceType { get; set; }

		OperationCodeEnum OperationCode { get; set; }

		byte InstanceID { get; set; }
	}
}
