using System;
using Plugin.Settings.Abstractions;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Data;

namespace Talvetix.IPS.Core.Services
{
	/// <summary>
	/// Application settings.
	/// </summary>
	public class SettingsService : ISettingsService
	{
        /// <summary>
        /// Every setting except InitialRefreshComplete is read from and written to the repository
        /// on each access; nothing is cached here.
        /// </summary>
        private ISettingsRepository _appSettings;

		public SettingsService(ISettingsRepository appSettings)
        {
            _appSettings = appSettings;

			// Only this flag lives in memory, so it restarts at false for every new instance.
			InitialRefreshComplete = false;
        }

		#region Setting Constants

		private const string UnitsOfMeasureKey = "UnitsOfMeasure";
		private const UnitsOfMeasureEnum UnitsOfMeasureDefault = UnitsOfMeasureEnum.US;

		private const string ReadingDaysKey = "ReadingDays";
		/// <summary>
		/// Number of days of readings; the setter accepts any int without range checks.
		/// </summary>
		private const int ReadingDaysDefault = 2;

		private const string DeviceListSummaryFilterKey = "DeviceListSummaryFilter";
		private const DeviceListSummaryFilterEnum DeviceListSummaryFilterDefault = DeviceListSummaryFilterEnum.FilterInRange;

		private const string ViewedTutorialKey = "ViewedTutorial";
		private const bool ViewedTutorialDefault = false;

		private const string EulaAcceptedKey = "EulaAccepted";
		private const bool EulaAcceptedDefault = false;

		private const string VelocityTypeKey = "VelocityType";
		private const VelocityTypeEnum VelocityTypeDefault = VelocityTypeEnum.Velocity;

		private const string LastAppVersionKey = "LastAppVersion";
		private const string LastAppVersionDefault = "";

		private const string NoiseReductionValueKey = "NoiseReductionValue";
		/// <summary>
		/// US and metric noise reduction values are stored under separate keys, so setting one
		/// never updates the other.
		/// </summary>
		private const double NoiseReductionValueDefault = 0.0;

		private const string NoiseReductionMetricValueKey = "NoiseReductionMetricValue";

		private const string CredentialsUserNameKey = "CredentialsUserName";

		private const string CredentialsPasswordKey = "CredentialsPassword";
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the type of the distance units of measure.
		/// </summary>
		/// <value>The type of the distance units of measure.</value>
		public UnitsOfMeasureEnum UnitsOfMeasure
		{
			get { return _appSettings.GetValueOrDefault<UnitsOfMeasureEnum>(UnitsOfMeasureKey, UnitsOfMeasureDefault); }
			set { _appSettings.AddOrUpdateValue<UnitsOfMeasureEnum>(UnitsOfMeasureKey, value); }
		}

		/// <summary>
		/// Gets or sets the number of reading days.
		/// </summary>
		/// <value>The number of reading days.</value>
		public int ReadingDays
		{
			get { return _appSettings.GetValueOrDefault<int>(ReadingDaysKey, ReadingDaysDefault); }
			set { _appSettings.AddOrUpdateValue<int>(ReadingDaysKey, value); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the user has accepted the EULA.
		/// </summary>
		/// <value><c>true</c> if the user has accepted the EULA; otherwise, <c>false</c>.</value>
		public bool EulaAccepted
		{
			get { return _appSettings.GetValueOrDefault<bool>(EulaAcceptedKey, EulaAcceptedDefault); }
			set { _appSettings.AddOrUpdateValue<bool>(EulaAcceptedKey, value); }
		}

		public bool ViewedTutorial
		{
			get { return _appSettings.GetValueOrDefault<bool>(ViewedTutorialKey, ViewedTutorialDefault); }
			set { _appSettings.AddOrUpdateValue<bool>(ViewedTutorialKey, value); }
		}

		/// <summary>
		/// Gets or sets the device list summary filter.
		/// </summary>
		/// <value>The device list summary filter.</value>
		public DeviceListSummaryFilterEnum DeviceListSummaryFilter
		{
			get { return _appSettings.GetValueOrDefault<DeviceListSummaryFilterEnum>(DeviceListSummaryFilterKey, DeviceListSummaryFilterDefault); }
			set { _appSettings.AddOrUpdateValue<DeviceListSummaryFilterEnum>(DeviceListSummaryFilterKey, value); }
		}

		/// <summary>
		/// Flag to tell us if we need to update the UI in the TrendDetail when we return
		/// </summary>
		/// <value><c>true</c> if [initial refresh complete]; otherwise, <c>false</c>.</value>
		public bool InitialRefreshComplete { get; set; }

		/// <summary>
		/// Gets or sets the type of the velocity.
		/// </summary>
		/// <value>The type of the velocity.</value>
		public VelocityTypeEnum VelocityType
		{
			get { return _appSettings.GetValueOrDefault<VelocityTypeEnum>(VelocityTypeKey, VelocityTypeDefault); }
			set { _appSettings.AddOrUpdateValue<VelocityTypeEnum>(VelocityTypeKey, value); }
		}

		public string LastAppVersion
		{
			get { return _appSettings.GetValueOrDefault<string>(LastAppVersionKey, LastAppVersionDefault); }
			set{ _appSettings.AddOrUpdateValue(LastAppVersionKey, value);}
		}

		public double NoiseReductionValue
		{
			get { return _appSettings.GetValueOrDefault<double>(NoiseReductionValueKey, NoiseReductionValueDefault); }
			set { _appSettings.AddOrUpdateValue(NoiseReductionValueKey, value); }
		}

		public double NoiseReductionMetricValue
		{
			// Falls back to 0 when unset, the same value as the US default.
			get { return _appSettings.GetValueOrDefault<double>(NoiseReductionMetricValueKey, 0); }
			set { _appSettings.AddOrUpdateValue<double>(NoiseReductionMetricValueKey, value); }
		}

		/// <summary>
		/// Gets or sets the credentials. Manually getting the credentials for now.
		/// </summary>
		/// <value>The credentials.</value>
		public Credentials Credentials
		{
			get 
			{ 
				// Each get builds a new Credentials object, so changing its fields does not
				// persist until it is assigned back through the setter.
				return new Credentials 
				{ 
					UserName = _appSettings.GetValueOrDefault<string>(CredentialsUserNameKey, AppConfiguration.Environment.Username),
					Password = _appSettings.GetValueOrDefault<string>(CredentialsPasswordKey, AppConfiguration.Environment.Password)
				}; 
			}
			set 
			{ 
				// Username and password are written as two separate updates, not as one atomic
				// change.
				_appSettings.AddOrUpdateValue<string>(CredentialsUserNameKey, value.UserName);
				_appSettings.AddOrUpdateValue<string>(CredentialsPasswordKey, value.Password);
			}
		}
		#endregion
	}
}
