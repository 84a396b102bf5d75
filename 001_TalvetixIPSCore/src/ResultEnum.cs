namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Values 3 to 10 are the detailed reasons that narrow Failure, grouped by source.
    /// </summary>
    public enum ResultEnum
    {
        None = 0,
        Success = 1,
        Failure = 2,

        // BlueTooth low-level responses
        BluetoothDisabled = 3,
        RequestCancelled = 4,
        UnableToConnect = 5,
        LostConnection = 6,

        // Database Exceptions
        DatabaseError = 7,

        // Pairing issues
        PairingWrongCode = 8,
        PairingLostConnection = 9,
        PairingOtherReasons = 10,

        // The device's Tam could not be used to connect
        InvalidInitialTam = 11
    }
}
