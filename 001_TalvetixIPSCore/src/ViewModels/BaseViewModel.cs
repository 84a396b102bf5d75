/*
 * Provides a shared MvvmCross base for the app's view models, covering navigation and dialog
 * commands, localized text lookup, and a busy, result and error workflow. A derived class passes a
 * Task<ResultEnum> to ExecuteOperation. That method marks the model busy, publishes HUD start and
 * end messages through the messenger, and maps thrown exceptions to ResultEnum values through a
 * handler table keyed by type. It then routes the result through HandleErrors, which lets the
 * subclass react to connection failures in OnFailedConnection and lets the caller claim the error;
 * otherwise it shows a Bluetooth dialog or sets LastError. ReloadDataAsync simply awaits the
 * overridable InitializeAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Plugins.Messenger;
using MvvmCross.Localization;
using Talvetix.IPS.Core.Contracts.Services;
using static Talvetix.IPS.Core.Utilities.BLEInfo;

namespace Talvetix.IPS.Core.ViewModels
{
    public class BaseViewModel : MvxViewModel
    {
        private IMvxMessenger _messenger;
        /// <summary>
        /// Each read of these command properties builds a new MvxCommand; the commands hold no
        /// state, so a fresh instance per read behaves the same.
        /// </summary>
        public MvxCommand ShowSettingsCommand
        {
            get
            {
                return new MvxCommand(() => base.ShowViewModel<SettingsViewModel>());

            }
        }

        public MvxCommand ShowTutorialCommand
        {
            get
            {
                return new MvxCommand(() => base.ShowViewModel<TutorialViewModel>());
            }
        }

        public MvxCommand ShowAboutCommand
        {
            get
            {
                return new MvxCommand(() => base.ShowViewModel<AboutViewModel>());
            }
        }

        /// <summary>
        /// Maps an exception's exact runtime type to a function that turns it into a ResultEnum;
        /// filled by SetupErrorResultHandlers and read by ExecuteOperation and
        /// OnAggregateException.
        /// </summary>
        private Dictionary<Type, Func<Exception, ResultEnum>> _resultHandlers;

        private ResultEnum _lastError;

        private ResultEnum _lastResult;

        private bool _isBusy;

        /// <summary>
        /// Static, so one LongRunningTask is shared by every view model; derived classes call
        /// StartActivity on it to get the token passed to their device operations.
        /// </summary>
        public static LongRunningTask LongRunningTask = new LongRunningTask();

        public BaseViewModel()
        {


            _lastResult = ResultEnum.None;
            // Must run here because ExecuteOperation and OnAggregateException index
            // _resultHandlers without a null check.
            SetupErrorResultHandlers();
        }

        public BLEInfo BLE
        {
            get { return new BLEInfo(); }
        }

        public bool IsBluetoothEnabled
        {
            get
            {
                return BLE.IsEnabled;
            }
        }

        /// <summary>
        /// we want any one to be able to retrieve and 
        /// raise events for this..., hence public accessor
        /// </summary>
        public IMvxLanguageBinder TextSource
        {
            // A new binder is built on each read, keyed by the runtime type name, so a derived
            // view model looks up its text under its own class name rather than BaseViewModel's.
            get { return new MvxSharedLanguageBinder(string.Empty, GetType().Name); }
        }


        public MvxCommand CloseCommand
        {
            get
            {
                return new MvxCommand(() => Close(this));
            }
        }

        public MvxCommand StatsCommand
        {
            get
            {
                return new MvxCommand(() => ShowStatsDialog());
            }
        }

        public ResultEnum LastError
        {
            get => this._lastError;
            // Raises change notification on every set, even when the value is unchanged, unlike
            // the SetProperty setters of LastResult and IsBusy.
            protected set
            {
                _lastError = value; RaisePropertyChanged(() => LastError);
            }
        }

        public ResultEnum LastResult
        {
            get => this._lastResult;
            private set => SetProperty(ref this._lastResult, value);
        }

        public bool IsBusy
        {
            get
            {
                return this._isBusy;
            }
            private set => SetProperty(ref this._isBusy, value);
        }

        public event EventHandler LoadingComplete;

        /// <summary>
        /// Called from ExecuteOperation's finally block, so it runs on success, on mapped
        /// exceptions and on rethrown ones; LoadingComplete fires after IsBusy and LastResult are
        /// updated.
        /// </summary>
        protected void FinishedLoading(ResultEnum result)
        {
            IsBusy = false;
            LastResult = result;
            LoadingComplete?.Invoke(this, EventArgs.Empty);
        }

        protected async Task HandleErrors(ResultEnum result, Func<ResultEnum, bool> errorHandler)
        {
            if (result.IsSuccess()) return;

            // Connection failures let the subclass react through OnFailedConnection first; this
            // happens even when the caller's errorHandler later claims the result.
            switch(result)
            {
                case ResultEnum.InvalidInitialTam:
                case ResultEnum.UnableToConnect:
                    await OnFailedConnection();
                    break;
            }

            var gracefullyHandled = false;
            if (errorHandler != null)
            {
                gracefullyHandled = errorHandler(result);
            }

            // A handler returning true has dealt with the result, so neither the Bluetooth dialog
            // nor LastError is touched.
            if (gracefullyHandled) return;

            // BluetoothDisabled goes to a dialog instead of LastError, so LastError keeps the None
            // set at the start of ExecuteOperation.
            if (result == ResultEnum.BluetoothDisabled)
            {
                ShowBluetoothDisabledDialog();
            }
            else
            {
                LastError = result;
            }

            
        }

        /// <summary>
        /// kicks off the initialization process
        /// </summary>
        /// <returns></returns>
        protected async Task ReloadDataAsync()
        {
           await InitializeAsync();
        }

        /// <summary>
        /// Does nothing by default; derived view models override it to load their data, and
        /// ReloadDataAsync is the entry point that calls it.
        /// </summary>
        protected virtual Task InitializeAsync()
        {
            return Task.FromResult(0);
        }

        protected virtual Task OnFailedConnection()
        {
            return Task.FromResult(0);
        }

        protected void ShowBluetoothDisabledDialog()
        {
            var config = new DialogConfiguration
            {
                Title = "Dialog.BLEDisabled",
                Message = "Dialog.BLEEnablePrompt",
                YesLabel = "Common.Yes",
                NoLabel = "Common.No",
            };

            var factory = new DialogFactory();
            var dialog = factory.GetDialogService();
            dialog.ShowBLEDialog(config);

        }

        protected void ShowStatsDialog()
        {
            // Builds one line per counter, each ending in a newline; the title is a literal
            // string, while the button label is a resource key.
            var counters = Mvx.Resolve<IBLEIntegrationService>().AllStats;
            var statLine = "";
            foreach (var counter in counters)
            {
                statLine = statLine + counter.ToString() + Environment.NewLine;
            }
            var config = new DialogConfiguration
            {
                Title = "BLE Stats",
                Message = statLine,
                YesLabel = "Common.Ok"
            };

            var factory = new DialogFactory();
            var dialog = factory.GetDialogService(); 
            dialog.ShowDialog(config);

        }

        /// <summary>
        /// Lookup is by exact type, so TaskCanceledException needs its own entry even though it
        /// derives from OperationCanceledException, and a subclass without an entry is not matched.
        /// </summary>
        protected void SetupErrorResultHandlers()
        {
            _resultHandlers = new Dictionary<Type, Func<Exception, ResultEnum>>();

            _resultHandlers[typeof(Plugin.BLE.Abstractions.Exceptions.DeviceConnectionException)] = ex => { return ResultEnum.UnableToConnect; };
            _resultHandlers[typeof(TaskCanceledException)] = ex => { return ResultEnum.RequestCancelled; };
            _resultHandlers[typeof(OperationCanceledException)] = ex => { return ResultEnum.RequestCancelled; };
            _resultHandlers[typeof(InvalidOperationException)] = ex => { return ResultEnum.Failure; };
 
            _resultHandlers[typeof(System.Net.Http.HttpRequestException)] = ex => { return ResultEnum.Failure; };
            // ErrorResultException carries its own ResultEnum, which is returned unchanged.
            _resultHandlers[typeof(ErrorResultException)] = ex => { return ((ErrorResultException)ex).Result; };
            _resultHandlers[typeof(AggregateException)] = OnAggregateException;
        }

        /// <summary>
        /// this will show HUD,  update LastError
        /// </summary>
        /// <param name="operation"></param>
        /// <returns>user defined message,  not exceptions</returns>
        protected async Task<ResultEnum> ExecuteOperation(Task<ResultEnum> operation, string message = null, Func<ResultEnum, bool> errorHandler = null, bool showHUD = true)
        {
            ResultEnum result = ResultEnum.None;

            // Cleared before each run so that an error from an earlier operation does not stay
            // shown.
            LastError = ResultEnum.None;   // clear out lasteError
            try
            {
                IsBusy = true;
                if (showHUD)
                {
                    // The start message always carries ResultEnum.None because nothing has run
                    // yet; the text falls back to "Common.Loading".
                    SendStartMessage(result, message);
                }

                result = await operation;
                return result;
            }
            catch (Exception ex)
            {
                var exType = ex.GetType();
                if (_resultHandlers.ContainsKey(exType))
                {
                    result = _resultHandlers[exType](ex);
                    // A mapped result other than None swallows the exception and becomes the
                    // return value. A None result, or a type with no entry, falls through to the
                    // rethrow with result still None.
                    if (result != ResultEnum.None) return result;
                }

                // THERE WAS NO result tied to exception, throw 
                throw ex;
            }
            finally
            {
                // Runs on every path, in this order: busy is cleared and LoadingComplete fires,
                // then the HUD end message is sent, then HandleErrors is awaited. The caller
                // therefore sees the outcome only after error handling. For example, a
                // DeviceConnectionException maps to UnableToConnect, OnFailedConnection runs, and
                // UnableToConnect is returned.
                FinishedLoading(result);
                if (showHUD) SendFinishedMessage(result);

                await HandleErrors(result, errorHandler);
            }
        }

        protected IMvxMessenger Messenger
        {
            get
            {
                // Resolved from the container on first use and cached in _messenger.
                _messenger = _messenger ?? Mvx.Resolve<IMvxMessenger>();
                return _messenger;
            }
        }

        private void SendStartMessage(ResultEnum result, string message)
        {
            Messenger.Publish(new HUDMessage(this, result, new HUDMessageArgs()
            {
                Events = HUDEvents.Start,
                Message = message ?? "Common.Loading"
            }));
        }

        private void SendFinishedMessage(ResultEnum result)
        {
            Messenger.Publish(new HUDMessage(this, result, new HUDMessageArgs()
            {
                Events = HUDEvents.End
            }));

        }

        /// <summary>
        /// Handle calls the predicate for each inner exception, and matched ones are mapped and
        /// marked handled. If several match, the last mapped value wins: inner
        /// TaskCanceledException then HttpRequestException yields Failure. If any inner exception
        /// has no entry, Handle throws a new AggregateException holding those, which leaves
        /// ExecuteOperation's catch block.
        /// </summary>
        private ResultEnum OnAggregateException(Exception e)
        {
            var aggEx = (AggregateException)e;
            ResultEnum innerResult = ResultEnum.None;
            aggEx.Handle(x =>
            {
                var exType = x.GetType();
                if (_resultHandlers.ContainsKey(exType))
                {
                    innerResult = _resultHandlers[exType](x);
                    return true;
                }

                return false;
            });
            return innerResult;
        }

        public enum MainMenu
        {
            Settings
        }
    }
}
