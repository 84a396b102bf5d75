/*
 * Supplies user-facing text: a success message, validation messages for pairing, identity,
 * location and account fields, and failure messages for Bluetooth, pairing and database errors.
 */
namespace Talvetix.IPS.Core.Contracts.Services
{
    public interface ILocalizedTextService
    {
        string ResultSuccess { get; }

        string ErrorMessagePairingCode { get; }
        string ErrorMessageRadioId { get; }
        string ErrorMessageSerialNumber { get; }
        string ErrorMessageTagName { get; }
        string ErrorMessageCustomer { get; }
        string ErrorMessagePlant { get; }
        string ErrorMessageUnit { get; }
        string ErrorMessageEquipment { get; }
        string ErrorMessageUserName { get; }
        string ErrorMessagePassword { get; }

        // BlueTooth Failure Reasons
        string ErrorMessageRequestCancelled { get; }
        string ErrorMessageBluetoothDisabled { get; }
        string ErrorMessageUnableToConnect { get; }
        string ErrorMessageLostConnection { get; }

        // Pairing Failure Reasons
        string ErrorMessagePairingWrongCode { get; }
        string ErrorMessagePairingLostConnection { get; }
        string ErrorMessagePairingOtherReasons { get; }

        // Database Failure Reasons
        string ErrorMessageDatabaseError { get; }

        string ErrorMessageFailure { get; }
        string ErrorMessageUnknown { get; }
    }
}
