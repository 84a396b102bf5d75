/*
 * Exposes unit labels and default high and low limit values to form views by reading each one
 * straight from the conversion manager on every get. Nothing is cached, so bindings always see
 * whatever the manager currently reports. Message handling and validation pass unchanged to
 * BaseFormViewModel through the constructor.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Messages;

namespace Talvetix.IPS.Core.ViewModels
{
    /// <summary>
    /// T must be a BaseMessage and V a reference type; both type parameters only pick the service
    /// types handed to the base class.
    /// </summary>
    public class LocalizedFormPropertiesViewModel<T, V> : BaseFormViewModel<T, V>
        where T : BaseMessage
        where V : class
    {
        /// <summary>
        /// The only state this class adds. Every property below reads it on each get, so changing
        /// the manager's units changes the labels on the next read.
        /// </summary>
        private IConversionManager _unitsConversionManager;

        /// <summary>
        /// The manager is stored without a null check, so a null manager fails on the first
        /// property read rather than here.
        /// </summary>
        public LocalizedFormPropertiesViewModel(
                                                IConversionManager conversionManager,
                                                IMessageService<T> messageService,
                                                IValidationService<V> validationService
        )
            : base(messageService, validationService)
        {
            _unitsConversionManager = conversionManager;
        }

        #region Units and Default Values
        /// <summary>
        /// ex: "mm/s", "inches"
        /// </summary>
        public string VibrationUnitsLabel
        { 
            get { return _unitsConversionManager.VibrationUnits; }
        }

        public string TemperatureUnitsLabel
        {
            get { return _unitsConversionManager.TemperatureUnits; }
        }

        public string ReadIntervalUnitsLabel
        {
            get { return _unitsConversionManager.ReadIntervalUnits; }
        }

        public string PressureUnitsLabel
        {
            get { return _unitsConversionManager.PressureUnits; }
        }

        /// <summary>
        /// The label reads the manager's RuntimeDayUnits member, whose name differs from the
        /// property name.
        /// </summary>
        public string RuntimeUnitsLabel
        {
            get { return _unitsConversionManager.RuntimeDayUnits; }
        }

        public string RuntimeVibrationVelocityUnitsLabel
        {
            get { return _unitsConversionManager.RuntimeVibrationVelocityUnits; }
        }

        public string RuntimeVibrationAccelerationUnitsLabel
        {
            get { return _unitsConversionManager.RuntimeVibrationAccelerationUnits; }
        }

        public string ReadingsPerAverageUnitsLabel
        {
            get { return _unitsConversionManager.ReadingsPerAverageUnits; }
        }

        public string AlarmResetIntervalUnitsLabel
        {
            get { return _unitsConversionManager.AlarmResetIntervalUnits; }
        }

        /// <summary>
        /// High and low defaults come in matching pairs. The read-interval pair is int, and all the
        /// others are double.
        /// </summary>
        public double DefaultHighPressure
        {
            get { return _unitsConversionManager.DefaultHighPressure; }
        }

        public int DefaultHighReadInterval
        {
            get { return _unitsConversionManager.DefaultHighReadInterval; }
        }

        public double DefaultHighTemperature
        {
            get { return _unitsConversionManager.DefaultHighTemperature; }
        }

        public double DefaultHighVibration
        {
            get { return _unitsConversionManager.DefaultHighVibration; }
        }

        public double DefaultHighRuntime
        {
            get { return _unitsConversionManager.DefaultHighRuntime; }
        }

        /// <summary>
        /// Only the four runtime vibration velocity and acceleration defaults are virtual, so a
        /// subclass can replace them while every other default always comes from the manager.
        /// </summary>
        public virtual double DefaultHighRuntimeVibrationVelocity
        {
            get { return _unitsConversionManager.DefaultHighRuntimeVibrationVelocity; }
        }

        public virtual double DefaultHighRuntimeVibrationAcceleration
        {
            get { return _unitsConversionManager.DefaultHighRuntimeVibrationAcceleration; }
        }

        public double DefaultHighReadingsPerAverage
        {
            get { return _unitsConversionManager.DefaultHighReadingsPerAverage; }
        }

        public double DefaultHighAlarmResetInterval
        {
            get { return _unitsConversionManager.DefaultHighAlarmResetInterval; }
        }

        public double DefaultLowPressure
        {
            get { return _unitsConversionManager.DefaultLowPressure; }
        }

        public int DefaultLowReadInterval
        {
            get { return _unitsConversionManager.DefaultLowReadInterval;  }
        }

        public double DefaultLowTemperature
        {
            get { return _unitsConversionManager.DefaultLowTemperature; }
        }

        public double DefaultLowVibration
        {
            get { return _unitsConversionManager.DefaultLowVibration; }
        }

        public double DefaultLowRuntime
        {
            get { return _unitsConversionManager.DefaultLowRuntime; }
        }

        public virtual double DefaultLowRuntimeVibrationVelocity
        {
            get { return _unitsConversionManager.DefaultLowRuntimeVibrationVelocity; }
        }

        public virtual double DefaultLowRuntimeVibrationAcceleration
        {
            get { return _unitsConversionManager.DefaultLowRuntimeVibrationAcceleration; }
        }

        public double DefaultLowReadingsPerAverage
        {
            get { return _unitsConversionManager.DefaultLowReadingsPerAverage; }
        }

        public double DefaultLowAlarmResetInterval
        {
            get { return _unitsConversionManager.DefaultLowAlarmResetInterval; }
        }

        /// <summary>
        /// A single default with no high or low counterpart, and not virtual, unlike the velocity
        /// high and low pair above.
        /// </summary>
        public double DefaultRuntimeVibrationVelocity
        {
            get { return _unitsConversionManager.DefaultRuntimeVibrationVelocity; }
        }
        #endregion
    }
}
