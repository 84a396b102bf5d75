/*
 * Exposes the app's user-facing result and error texts as string properties, each resolved by a
 * fixed key through the MvvmCross text provider. Every getter calls GetText on each read and
 * nothing is cached, so the value follows whatever texts the provider holds at that moment. Some
 * keys come from AppConfiguration.TextKeys constants and others are inline ErrorMessage.*
 * literals. In both cases the key string must match an entry the provider has loaded.
 */
using System;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;

namespace Talvetix.IPS.Core.Services
{
    public class LocalizedTextService : ILocalizedTextService
    {
        #region Private Fields

        /// <summary>
        /// This is the injected provider that holds the loaded texts, and every property reaches it
        /// through GetText.
        /// </summary>
        private IMvxTextProvider _textProvider;

        #endregion

        #region Constructor

        public LocalizedTextService(IMvxTextProvider textProvider)
        {
            _textProvider = textProvider;
        }

        #endregion

        #region Public Properties

        public String ResultSuccess
        {
            get
            {
                // The key is taken from AppConfiguration.TextKeys, so renaming the resource entry
                // means changing that constant, not this property.
                return this.GetText(AppConfiguration.TextKeys.ResultSuccess);
            }
        }

        public String ErrorMessagePairingCode
        {
            get
            {
                // Inline key. The messages for pairing code, radio id, serial number, tag name,
                // customer, plant, unit and equipment use literals of the form ErrorMessage.Name,
                // which must match the resource entries character for character.
                return this.GetText("ErrorMessage.PairingCode");
            }
        }

        public String ErrorMessageRadioId
        {
            get
            {
                return this.GetText("ErrorMessage.RadioId");
            }
        }

        public String ErrorMessageSerialNumber
        {
            get
            {
                return this.GetText("ErrorMessage.SerialNumber");
            }
        }

        public String ErrorMessageTagName
        {
            get
            {
                return this.GetText("ErrorMessage.TagName");
            }
        }

        public String ErrorMessageCustomer
        {
            get
            {
                return this.GetText("ErrorMessage.Customer");
            }
        }

        public String ErrorMessagePlant
        {
            get
            {
                return this.GetText("ErrorMessage.Plant");
            }
        }

        public String ErrorMessageUnit
        {
            get
            {
                return this.GetText("ErrorMessage.Unit");
            }
        }

        public String ErrorMessageEquipment
        {
            get
            {
                return this.GetText("ErrorMessage.Equipment");
            }
        }

        public String ErrorMessageUserName
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageUsername);
            }
        }

        public String ErrorMessagePassword
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessagePassword);
            }
        }

        public String ErrorMessageRequestCancelled
        {
            get
            {
                // Like the other getters, this text is looked up anew on every read, so it should
                // be read when the message is shown rather than stored earlier.
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageRequestCancelled);
            }
        }

        public String ErrorMessageBluetoothDisabled
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageBluetoothDisabled);
            }
        }

        public String ErrorMessageUnableToConnect
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageUnableToConnect);
            }
        }

        public String ErrorMessagePairingWrongCode
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessagePairingWrongCode);
            }
        }

        public String ErrorMessagePairingLostConnection
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessagePairingLostConnection);
            }
        }

        public String ErrorMessagePairingOtherReasons
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessagePairingOtherReasons);
            }
        }

        public String ErrorMessageLostConnection
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageLostConnection);
            }
        }

        public String ErrorMessageDatabaseError
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageDatabaseError);
            }
        }

        public String ErrorMessageFailure
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageFailure);
            }
        }

        public String ErrorMessageUnknown
        {
            get
            {
                return this.GetText(AppConfiguration.TextKeys.ErrorMessageUnknown);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// This is the single lookup point for every property. Each call passes the same two
        /// leading arguments, so only the key tells one text from another.
        /// </summary>
        private String GetText(String key)
        {
            return _textProvider.GetText("", "", key);
        }

        #endregion
    }
}
