/*
 * Edits the thresholds, enable flags and log interval of one BeaconII device, exposing each as a
 * property that reads from and writes straight through to the shared _beacon model. A caller sets
 * the device id with Init, then Start runs the base start followed by ReloadDataAsync.
 * InitializeAsync loads the beacon from the data service and, unless pairing, asks the management
 * service to refresh the device configuration and then loads again. OnSave pushes the edited model
 * to the device after the base save succeeds, and OnCancel unpairs a beacon that was being paired
 * and publishes a refresh request.
 */
using System;
using System.Threading.Tasks;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using UnitsNet.Units;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core.ViewModels
{
  public class BeaconIIConfigurationViewModel : BeaconConfigurationViewModel<SaveConfigurationResponseMessage, BeaconII>
  {
    #region Fields

    IBeaconDataService _dataService;
    IBeaconManagementService _managementService;

    /// <summary>
    /// Also handed to the base constructor; kept here so OnCancel can publish the refresh request
    /// itself.
    /// </summary>
    IMessageService<RefreshDeviceRequestMessage> _refreshService;

# endregion

    #region Constructors

    public BeaconIIConfigurationViewModel(IConversionManager conversionManager, ISettingsService settingsService, IBeaconDataService dataService, IBeaconManagementService managementService, IMessageService<RefreshDeviceRequestMessage> refreshService, IBeaconIIValidationService validationService, IMessageService<SaveConfigurationResponseMessage> messageService)
      : base(conversionManager, settingsService, refreshService, validationService, messageService)
    {
      _dataService = dataService;
      _managementService = managementService;
      _refreshService = refreshService;

      // Gives the property getters a model to read before LoadBeacon assigns the beacon fetched by
      // id.
      _beacon = new BeaconII();
    }

    #endregion

    #region Properties

    public AlarmStatusEnum AlarmStatus
    {
      get { return _beacon.BeaconSnapshot.AlarmStatus; }
      // Each setter passes SetProperty a lambda that writes the model, the model's current value
      // and the new value, so the view model keeps no copy of its own.
      set { SetProperty(newValue => _beacon.BeaconSnapshot.AlarmStatus = newValue, _beacon.BeaconSnapshot.AlarmStatus, value); }
    }

    public DateTime LastReading
    {
      // Has no setter: it shows the update time of the beacon's latest snapshot.
      get { return _beacon.BeaconSnapshot.UpdateDateTime; }
    }

    public double XAxisThreshold
    {
      get { return _beacon.XAxisThreshold; }
      set { SetProperty(newValue => _beacon.XAxisThreshold = newValue, _beacon.XAxisThreshold, value); }
    }

    public double YAxisThreshold
    {
      get { return _beacon.YAxisThreshold; }
      set { SetProperty(newValue => _beacon.YAxisThreshold = newValue, _beacon.YAxisThreshold, value); }
    }

    public double ZAxisThreshold
    {
      get { return _beacon.ZAxisThreshold; }
      set { SetProperty(newValue => _beacon.ZAxisThreshold = newValue, _beacon.ZAxisThreshold, value); }
    }

    public bool XAxisThresholdEnabled
    {
      get { return _beacon.XAxisThresholdEnabled; }
      set { SetProperty(newValue => _beacon.XAxisThresholdEnabled = newValue, _beacon.XAxisThresholdEnabled, value); }
    }

    public bool YAxisThresholdEnabled
    {
      get { return _beacon.YAxisThresholdEnabled; }
      set { SetProperty(newValue => _beacon.YAxisThresholdEnabled = newValue, _beacon.YAxisThresholdEnabled, value); }
    }

    public bool ZAxisThresholdEnabled
    {
      get { return _beacon.ZAxisThresholdEnabled; }
      set { SetProperty(newValue => _beacon.ZAxisThresholdEnabled = newValue, _beacon.ZAxisThresholdEnabled, value); }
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
    
    public int RuntimeThreshold
    {
      // The model stores the runtime threshold in raw units, and the UI sees it in multiples of
      // DefaultRuntimeTimeInterval through integer division. With an interval of 5, a stored 60
      // shows as 12, and a stored 62 also shows as 12.
      get { return _beacon.RuntimeThreshold / AppConfiguration.DeviceDefaults.DefaultRuntimeTimeInterval; }
      // The setter scales back up, so entering 12 with an interval of 5 stores 60. The third
      // argument is already the scaled value that is compared with the stored one.
      set { SetProperty(newValue => _beacon.RuntimeThreshold = newValue, _beacon.RuntimeThreshold, value * AppConfiguration.DeviceDefaults.DefaultRuntimeTimeInterval); }
    }

    public bool RuntimeThresholdEnabled
    {
      get { return _beacon.RuntimeThresholdEnabled; }
      set { SetProperty(newValue => _beacon.RuntimeThresholdEnabled = newValue, _beacon.RuntimeThresholdEnabled, value); }
    }

    public int ReadLogInterval
    {
      get { return _beacon.ReadLogInterval; }
      set { SetProperty(newValue => _beacon.ReadLogInterval = newValue, _beacon.ReadLogInterval, value); }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Leaves IsPairing at whatever value it already has.
    /// </summary>
    public void Init(int beaconId)
    {
      _beaconId = beaconId;
    }

    /// <summary>
    /// Pairing mode skips the device refresh in InitializeAsync and makes OnCancel unpair the
    /// beacon.
    /// </summary>
    public void Init(int beaconId, bool isPairing)
    {
      _beaconId = beaconId;
      IsPairing = isPairing;
    }

    /// <summary>
    /// Declared async void, so callers cannot await the reload that follows base.Start.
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
        // The refresh runs inside Task.Run with a token from LongRunningTask bounded by
        // DefaultLongRunningTaskTimeout. ExecuteOperation receives the task together with a
        // busy-hint key.
        await ExecuteOperation(Task.Run(async () =>
        {
          var cancelToken = LongRunningTask.StartActivity(AppConfiguration.TaskDefaults.DefaultLongRunningTaskTimeout);
          return await _managementService.RefreshBeaconConfig(Beacon, cancelToken);
        }), "BusyHint.RefreshingConfig", null, true);
          
        // Loads again so the properties show the beacon as the data service holds it after the
        // refresh.
        await LoadBeacon();
      }

      // Cleared last, after both loads, so values set during initialisation do not count as user
      // edits.
      IsDirty = false;
    }

    protected async override Task<ResultEnum> OnSave()
    {
      // The base save runs first. The device is written only if that save succeeded and IsSaving
      // is set; otherwise the base result is returned unchanged.
      var result = await base.OnSave();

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

    protected override async Task OnFailedConnection()
    {
      // A lost connection marks the signal status for this beacon's Tam as None.
      await _managementService.UpdateSignalStatus(_beacon.Tam, SignalStatusEnum.None);
    }

    protected override async Task OnCancel()
    {
      // Only a beacon being paired is unpaired. The refresh message carrying its id is published
      // after UnpairBeacon completes, and the base cancel runs in both cases.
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
      Beacon = await _dataService.GetBeaconIIById(_beaconId);

      // A stored threshold that is not on an interval boundary is snapped down before property
      // changes are raised.
      Beacon.RuntimeThreshold = ApplyRuntimeThresholdInterval(Beacon.RuntimeThreshold);

      RaiseAllPropertiesChanged();
    }

    int ApplyRuntimeThresholdInterval(int runTimeThreshold)
    {
      // Rounds toward zero to a multiple of the interval and flags the view model dirty. With an
      // interval of 5, 62 becomes 60 and IsDirty is set, while 60 is returned unchanged.
      if (runTimeThreshold % AppConfiguration.DeviceDefaults.DefaultRuntimeTimeInterval != 0)
      {
        runTimeThreshold = (runTimeThreshold/AppConfiguration.DeviceDefaults.DefaultRuntimeTimeInterval)*AppConfiguration.DeviceDefaults.DefaultRuntimeTimeInterval;
        IsDirty = true;
      }
      return runTimeThreshold;
    }

    #endregion
  }
}
