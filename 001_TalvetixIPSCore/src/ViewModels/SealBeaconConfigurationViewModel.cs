/*
 * Edits the configuration of one SealBeacon: Y-axis, temperature and pressure thresholds with
 * their enable flags, the presence alarm and the read-log interval. Each is a property that reads
 * and writes the shared _beacon model directly. Init records the device id and, optionally,
 * pairing mode, and Start then runs the base start followed by ReloadDataAsync. InitializeAsync
 * loads the beacon by id and, outside pairing, refreshes its configuration from the device through
 * the management service before loading it again. OnSave sends the model to the device once the
 * base save succeeds, and OnCancel undoes an unfinished pairing and announces it with a refresh
 * request.
 */
using System;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.ViewModels
{
  public class SealBeaconConfigurationViewModel : BeaconConfigurationViewModel<SaveConfigurationResponseMessage, SealBeacon>
  {
    #region Fields

    IBeaconDataService _dataService;
    IBeaconManagementService _managementService;

    /// <summary>
    /// Passed to the base class through the constructor and also kept here for the publish in
    /// OnCancel.
    /// </summary>
    IMessageService<RefreshDeviceRequestMessage> _refreshService;

# endregion

    #region Constructors

    public SealBeaconConfigurationViewModel(IConversionManager conversionManager, ISettingsService settingsService, IBeaconDataService dataService, IBeaconManagementService managementService, ISealBeaconValidationService validationService, IMessageService<RefreshDeviceRequestMessage> refreshService, IMessageService<SaveConfigurationResponseMessage> messageService)
      : base(conversionManager, settingsService, refreshService, validationService, messageService)
    {
      _dataService = dataService;
      _managementService = managementService;
      _refreshService = refreshService;

      // A placeholder model so the getters have something to read until LoadBeacon assigns the
      // stored beacon.
      _beacon = new SealBeacon();
    }

    #endregion

    #region Properties

    public AlarmStatusEnum AlarmStatus
    {
      get { return _beacon.BeaconSnapshot.AlarmStatus; }
      // Setters give SetProperty a write lambda, the model's current value and the incoming value;
      // no value is cached in the view model.
      set { SetProperty(newValue => _beacon.BeaconSnapshot.AlarmStatus = newValue, _beacon.BeaconSnapshot.AlarmStatus, value); }
    }

    public DateTime LastReading
    {
      // Has no setter; it reflects the snapshot time of the beacon as last loaded.
      get { return _beacon.BeaconSnapshot.UpdateDateTime; }
    }

    public double YAxisThreshold
    {
      get { return _beacon.YAxisThreshold; }
      set { SetProperty(newValue => _beacon.YAxisThreshold = newValue, _beacon.YAxisThreshold, value); }
    }

    public bool YAxisThresholdEnabled
    {
      get { return _beacon.YAxisThresholdEnabled; }
      set { SetProperty(newValue => _beacon.YAxisThresholdEnabled = newValue, _beacon.YAxisThresholdEnabled, value); }
    }

    public double HighTemperatureThreshold
    {
      get { return _beacon.HighTemperatureThreshold; }
      set { SetProperty(newValue => _beacon.HighTemperatureThreshold = newValue, _beacon.HighTemperatureThreshold, value); }
    }

    public bool HighTemperatureThresholdEnabled
    {
      get { return _beacon.HighTemperatureThresholdEnabled; }
      set { SetProperty(newValue => _beacon.HighTemperatureThresholdEnabled = newValue, _beacon.HighTemperatureThresholdEnabled, value); }
    }

    public double LowTemperatureThreshold
    {
      get { return _beacon.LowTemperatureThreshold; }
      set { SetProperty(newValue => _beacon.LowTemperatureThreshold = newValue, _beacon.LowTemperatureThreshold, value); }
    }

    public bool LowTemperatureThresholdEnabled
    {
      get { return _beacon.LowTemperatureThresholdEnabled; }
      set { SetProperty(newValue => _beacon.LowTemperatureThresholdEnabled = newValue, _beacon.LowTemperatureThresholdEnabled, value); }
    }

    public double HighPressureThreshold
    {
      get { return _beacon.HighPressureThreshold; }
      set { SetProperty(newValue => _beacon.HighPressureThreshold = newValue, _beacon.HighPressureThreshold, value); }
    }

    public bool HighPressureThresholdEnabled
    {
      get { return _beacon.HighPressureThresholdEnabled; }
      set { SetProperty(newValue => _beacon.HighPressureThresholdEnabled = newValue, _beacon.HighPressureThresholdEnabled, value); }
    }

    public double LowPressureThreshold
    {
      get { return _beacon.LowPressureThreshold; }
      set { SetProperty(newValue => _beacon.LowPressureThreshold = newValue, _beacon.LowPressureThreshold, value); }
    }

    public bool LowPressureThresholdEnabled
    {
      get { return _beacon.LowPressureThresholdEnabled; }
      set { SetProperty(newValue => _beacon.LowPressureThresholdEnabled = newValue, _beacon.LowPressureThresholdEnabled, value); }
    }

    public PresenceAlarmEnum PresenceAlarmFlag
    {
      get { return _beacon.PresenceAlarmFlag; }
      // The presence alarm value and its on/off switch are separate model fields, so each is set
      // on its own.
      set { SetProperty(newValue => _beacon.PresenceAlarmFlag = newValue, _beacon.PresenceAlarmFlag, value); }
    }

    public bool PresenceAlarmEnabled
    {
      get { return _beacon.PresenceAlarmEnabled; }
      set { SetProperty(newValue => _beacon.PresenceAlarmEnabled = newValue, _beacon.PresenceAlarmEnabled, value); }
    }

    public int ReadLogInterval
    {
      get { return _beacon.ReadLogInterval; }
      set { SetProperty(newValue => _beacon.ReadLogInterval = newValue, _beacon.ReadLogInterval, value); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Does not change IsPairing.
    /// </summary>
    public void Init(int beaconId)
    {
      _beaconId = beaconId;
    }

    /// <summary>
    /// With isPairing true, InitializeAsync does not refresh from the device, and OnCancel unpairs.
    /// </summary>
    public void Init(int beaconId, bool isPairing)
    {
      _beaconId = beaconId;
      IsPairing = isPairing;
    }

    /// <summary>
    /// Declared async void, so the caller of Start cannot await the reload.
    /// </summary>
    public async override void Start()
    {
      base.Start();
      await ReloadDataAsync();
    }

    protected async override Task InitializeAsync()
    {
      await LoadBeacon();

      if (!IsPairing)
      {
        // Runs on a pool thread via Task.Run. The token comes from LongRunningTask with
        // DefaultLongRunningTaskTimeout, and the busy-hint key is passed with the task to
        // ExecuteOperation.
        await ExecuteOperation(Task.Run(async () =>
        {
          var cancelToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);
          return await _managementService.RefreshBeaconConfig(Beacon, cancelToken);
        }), "BusyHint.RefreshingConfig", null, true);
          
        // The second load picks up what the data service holds after the refresh.
        await LoadBeacon();
      }

      // Reset after loading, so the freshly loaded values start out as not dirty.
      IsDirty = false;
    }

    protected override async Task OnFailedConnection()
    {
      // On a failed connection, the signal status tracked for this beacon's Tam is set to None.
      await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
    }

    protected async override Task<ResultEnum> OnSave()
    {
      var result = await base.OnSave();

      // The device is saved only when the base save succeeded and IsSaving is set; the device
      // result then replaces the base result.
      if (result.IsSuccess() && IsSaving)
      {
        result = await ExecuteOperation(Task.Run(async () =>
        {
          var cancelToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);
          return await _managementService.SaveBeaconConfiguration(_beacon, cancelToken);
        }), "BusyHint.Saving", null, true);
      }

      return result;
    }

    protected override async Task OnCancel()
    {
      // Only a pairing in progress is undone. The message with _beaconId goes out after
      // UnpairBeacon completes, and base.OnCancel runs either way.
      if (IsPairing)
      {
        await _dataService.UnpairBeacon(_beacon, true);

        var messageArgs = new RefreshDeviceRequestMessageArgs
        {
          BeaconId = _beaconId
        };
        _refreshService.Publish(new RefreshDeviceRequestMessage(this, ResultEnum.Success, messageArgs));
      }

      await base.OnCancel();
    }

    async Task LoadBeacon()
    {
      // This beacon has no runtime threshold to snap, so the fetched beacon is used as is before
      // all property-change notifications are raised.
      Beacon = await _dataService.GetSealBeaconById(_beaconId);

      RaiseAllPropertiesChanged();
    }

    #endregion
  }
}
