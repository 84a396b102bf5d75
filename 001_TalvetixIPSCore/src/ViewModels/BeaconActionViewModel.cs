/*
 * Base view model for a confirm-then-run action on one device. ConfirmActionCommand opens a yes/no
 * dialog whose Yes button runs ActionCommand, which sets IsPerformingAction and calls the
 * overridable OnAction. OnDone publishes a device refresh request on success, shows the result
 * dialog and then calls OnComplete, which clears the flag and raises ActionComplete. The three
 * text fields hold localization keys that subclasses replace.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using MvvmCross.Core.ViewModels;
using MvvmCross.Plugins.Messenger;
using System;
using System.Threading.Tasks;

namespace Talvetix.IPS.Core.ViewModels
{
    public class BeaconActionViewModel<T, S> : BaseViewModel where T : BaseDevice where S : BaseBeaconSnapshot
    {
        protected T _beacon;
        protected S _beaconSnapshot;
        protected int _beaconId;

        protected IDialogService _dialogService;
        /// <summary>
        /// This is null when the single-argument constructor is used, and OnDone then skips the
        /// refresh request.
        /// </summary>
        private IMessageService<RefreshDeviceRequestMessage> _refreshService;

        /// <summary>
        /// These are text keys handed to the dialog service, not display text.
        /// </summary>
        protected string _actionTitle =  "BeaconDetails.DataCleared";
        protected string _postActionMessage = "BeaconDetails.DataCleared";
        protected string _actionConfirmMessage = "Common.AreYouSure";

        public event EventHandler ActionComplete;

        public BeaconActionViewModel(IDialogService dialogService, IMessageService<RefreshDeviceRequestMessage> refreshService)
        {
            _dialogService = dialogService;
            _refreshService = refreshService;
        }

        public BeaconActionViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
            _refreshService = null;
        }

        // View Model Properties

        public AlarmStatusEnum AlarmStatus { get { return _beaconSnapshot.AlarmStatus; } }

        public string TagName { get { return _beacon.TagName; } }

        public String DeviceTypeName { get { return _beacon.DeviceType.DeviceTypeName; } }

        public DateTime LastReading { get { return _beaconSnapshot.UpdateDateTime; } }

        public bool IsPerformingAction { get; set; }

        /// <summary>
        /// The inverse of IsPerformingAction, for bindings that need the opposite value.
        /// </summary>
        public bool IsNotPerformingAction { get { return !IsPerformingAction; } }

        // View Model Commands

        public MvxCommand ConfirmActionCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    var configuration = new DialogConfiguration()
                    {
                        Title = _actionTitle,
                        Message = _actionConfirmMessage,
                        YesLabel = "Common.Yes",
                        YesCommand = ActionCommand,
                        NoLabel = "Common.No"
                    };
                    await _dialogService.ShowDialog(configuration);
                });
            }
        }

        public MvxCommand ActionCommand
        {
            get
            {
                return new MvxCommand(async () =>
                {
                    // Set before OnAction so the view can block input while the action runs;
                    // OnComplete clears it.
                    IsPerformingAction = true;

                    await OnAction();
                });
            }
        }

        protected virtual async Task OnAction()
        {
            // The default action does no work and reports success.
            await OnDone(ResultEnum.Success);
        }

        protected virtual async Task OnDone(ResultEnum result)
        {
            var configuration = new DialogConfiguration()
            {
                Title = _actionTitle,
                Message = _postActionMessage,
                YesLabel = "Common.Ok"
            };

            // The refresh request carries _beaconId so listeners can reload that one device;
            // nothing is published when the action fails.
            if (result.IsSuccess() && _refreshService != null)
            {
                var args = new RefreshDeviceRequestMessageArgs()
                {
                    BeaconId = _beaconId
                };

                _refreshService.Publish(new RefreshDeviceRequestMessage(this, ResultEnum.Success, args));
            }

            // The result dialog is awaited before OnComplete, so ActionComplete fires only after
            // the dialog call returns.
            await _dialogService.ShowDialog(configuration);

            await OnComplete();
        }

        protected virtual async Task OnComplete()
        {
            IsPerformingAction = false;
            if (ActionComplete != null)
            {
                ActionComplete(this, EventArgs.Empty);
            }
            await Task.FromResult(0);
        }
    }
}
