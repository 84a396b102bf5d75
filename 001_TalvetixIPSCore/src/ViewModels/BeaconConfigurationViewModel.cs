/*
 * Base for beacon configuration forms, generic over the message type M and the device type B.
 * Subclasses set the device being edited in _beacon and its id in _beaconId, and the class exposes
 * the tag name, the device type and the app's velocity setting for binding. Assigning Beacon also
 * hands the device to the validation service, so validation works on whichever instance was loaded
 * through that setter. When the form completes, it publishes a refresh request for that device id
 * and then closes itself.
 */
namespace Talvetix.IPS.Core.ViewModels
{
    using Talvetix.IPS.Core.Extensions;
    using Talvetix.IPS.Core.Messages;
    using Talvetix.IPS.Core.Models.Domain;
    using Talvetix.IPS.Core.Models.IPS;
    using Talvetix.IPS.Core.Utilities;
    using Talvetix.IPS.Localization;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Plugins.Messenger;

    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.ViewModels;


    public class BeaconConfigurationViewModel<M, B> : LocalizedFormPropertiesViewModel<M, B>
        where M : BaseMessage
        where B : BaseDevice
    {
        /// <summary>
        /// Set by the subclass Init methods. OnDone sends it in the refresh request, so it must be
        /// set before the form completes.
        /// </summary>
        protected int _beaconId;
        protected B _beacon;

        private IValidationService<B> _validationService;
        private ISettingsService _settingsService;
        private IMessageService<RefreshDeviceRequestMessage> _refreshService;

        public BeaconConfigurationViewModel(
            IConversionManager conversionManager,
            ISettingsService settingsService,
            IMessageService<RefreshDeviceRequestMessage> refreshService,
            IValidationService<B> validationService,
            IMessageService<M> messageService)
            : base(conversionManager, messageService, validationService)
        {
            _refreshService = refreshService;
            _validationService = validationService;
            _settingsService = settingsService;

            IsPairing = false;
        }

        public bool IsPairing { get; protected set; }

        public string TagName
        {
            get
            {
                return _beacon.TagName;
            }

            set
            {
                // The edit is written straight onto the device object rather than into a local
                // field.
                SetProperty<string>(newValue => { _beacon.TagName = newValue; }, _beacon.TagName, value, "TagName");
            }
        }

        public VelocityTypeEnum VelocityType
        {
            get
            {
                // Comes from the app settings, not from the beacon being edited.
                return _settingsService.VelocityType;
            }
        }

        public string DeviceTypeName
        {
            get
            {
                return _beacon.DeviceType.DeviceTypeName;
            }
        }

        public DeviceType BeaconType
        {
            get
            {
                return _beacon.DeviceType;
            }
        }

        public B Beacon
        {
            get
            {
                return _beacon;
            }

            set
            {
                _beacon = value;
                _validationService.SetModel(_beacon);
            }
        }

        protected override void OnDone(bool complete)
        {
            base.OnDone(complete);
            // The refresh request carries only the beacon id. It is published after the base
            // completion logic runs and before the form closes.
            RefreshDeviceRequestMessageArgs args = new RefreshDeviceRequestMessageArgs { BeaconId = _beaconId };
            _refreshService.Publish(new RefreshDeviceRequestMessage(this, ResultEnum.Success, args));
            base.Close(this);
        }
    }
}
