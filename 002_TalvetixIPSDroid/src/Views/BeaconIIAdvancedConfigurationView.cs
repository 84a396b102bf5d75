/*
 * Edits four numeric advanced settings for a Beacon II device and validates them before saving.
 * Each field's Tag holds an integer naming its TextFieldEnum type, which selects min and max
 * bounds from the view model. The injected validation service signals a bad value by throwing. A
 * field is checked and marked with an error when it loses focus or the keyboard's Done key is
 * pressed. The save button runs the view model's save command only when all four fields pass, and
 * otherwise shows an error alert.
 */
namespace Talvetix.IPS.Droid.Views
{
    using System;
    using System.Globalization;

    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.OS;
    using Android.Text;
    using Android.Text.Method;
    using Android.Views;
    using Android.Views.InputMethods;
    using Android.Widget;

    using Talvetix.IPS.Core;
    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.ViewModels;
    using Talvetix.IPS.Droid.Filters;

    using MvvmCross.Platform;

    [Activity(Label = "Beacon II Advanced Configuration", ScreenOrientation = ScreenOrientation.Portrait, WindowSoftInputMode = SoftInput.AdjustPan)]
    public class BeaconIIAdvancedConfigurationView : BaseView
    {
        /// <summary>
        /// Resolved from the MvvmCross container when the activity is constructed, and used for
        /// every field check.
        /// </summary>
        private ITextFieldValidationService _textFieldValidationService;

        private string _initialTextFieldValue;

        public BeaconIIAdvancedConfigurationView()
        {
            this._textFieldValidationService = Mvx.Resolve<ITextFieldValidationService>();
            this._initialTextFieldValue = string.Empty;
        }

        /// <summary>
        /// Uses as, so the result is null rather than an exception when the bound view model is of
        /// another type.
        /// </summary>
        protected BeaconIIAdvancedConfigurationViewModel MyViewModel
        {
            get
            {
                return ViewModel as BeaconIIAdvancedConfigurationViewModel;
            }
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The layout must be set before the Configure methods run, because they find the edit
            // fields by id and would otherwise get null.
            this.SetContentView(Resource.Layout.BeaconIIAdvancedConfigurationLayout);

            this.SetupSecondaryScreen("BeaconIIAdvancedConfigViewModel.Title", BaseViewModel.CloseCommand);
            this.ConfigureEditTextDoneActions();
            this.ConfigureInputFiltersEditText();
            this.ConfigureLostFocusEditText();
            this.ConfigureButtonActions();
        }

        private void ConfigureButtonActions()
        {
            // Saving is gated on a full validation pass at tap time, so a field the user never
            // left is still checked.
            this.FindViewById<Button>(Resource.Id.save_beaconii_advanced_config_form).Click += (sender, e) =>
                {
                    if (this.AreTextFieldsValid())
                    {
                        this.MyViewModel.SaveCommand.Execute();
                    }
                    else
                    {
                        this.ShowAlert();
                    }
                };
        }

        private void ShowAlert()
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetTitle(this.GetText("Common.Error"));
            alert.SetMessage(this.GetText("ErrorMessage.TextField"));
            alert.SetButton2(this.GetText("Common.Ok"), (cw, ev) => { });
            alert.Show();
        }

        private bool AreTextFieldsValid()
        {
            var runtimeVibration = this.FindViewById<EditText>(Resource.Id.runtime_vibration);
            var readingsPerAverage = this.FindViewById<EditText>(Resource.Id.readings_per_average);
            var runtimeAlarmResetInterval = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_interval);
            var runtimeAlarmResetDuration = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_duration);

            // The && chain stops at the first invalid field, so later fields are neither validated
            // nor marked. For example, with readings per average invalid, a bad vibration value
            // gets no error from this pass.
            if (this.IsValueInTextFieldValid(readingsPerAverage) && 
                this.IsValueInTextFieldValid(runtimeVibration) && 
                this.IsValueInTextFieldValid(runtimeAlarmResetInterval) && 
                this.IsValueInTextFieldValid(runtimeAlarmResetDuration))
            {
                return true;
            }

            return false;
        }

        private bool IsValueInTextFieldValid(EditText editText)
        {
            // Parsed outside the try, so a missing or non-numeric Tag throws out of this method
            // instead of counting as invalid.
            var textFieldType = int.Parse(editText.Tag.ToString());
            // Any exception, whether from the bounds lookup or from Validate, is treated as an
            // invalid value.
            try
            {
               var minMaxValues = this.GetMinMaxValuesForSelectedTextField((TextFieldEnum)textFieldType);
               this._textFieldValidationService.Validate(editText.Text, (TextFieldEnum)textFieldType, minMaxValues);
               return true;
            }
            catch
            {
                // Marks the field with the generic error text so the user can see which field
                // blocked saving.
                editText.Error = this.GetText("Common.Error");
                return false;
            }
        }

        /// <summary>
        /// Validating on focus loss gives feedback as the user moves between fields, before they
        /// try to save.
        /// </summary>
        private void ConfigureLostFocusEditText()
        {
            var readingsPerAverage = this.FindViewById<EditText>(Resource.Id.readings_per_average);
            var runtimeVibration = this.FindViewById<EditText>(Resource.Id.runtime_vibration);
            var alarmResetInterval = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_interval);
            var alarmResetDuration = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_duration);

            readingsPerAverage.FocusChange += (sender, e) =>
            {
                this.handlerEditTextLostFocusEvent(sender, e);
            };

            runtimeVibration.FocusChange += (sender, e) =>
                {
                    this.handlerEditTextLostFocusEvent(sender, e);
                };

            alarmResetInterval.FocusChange += (sender, e) =>
                {
                    this.handlerEditTextLostFocusEvent(sender, e);
                };

            alarmResetDuration.FocusChange += (sender, e) =>
            {
                this.handlerEditTextLostFocusEvent(sender, e);
            };
        }

        private void handlerEditTextLostFocusEvent(object sender, View.FocusChangeEventArgs e)
        {
            var editText = (EditText)sender;

            // FocusChange fires both when the field gains focus and when it loses it; only the
            // loss triggers a check.
            if (!e.HasFocus)
            {
                this.CheckIfTextFieldIsValid(editText);
            }
        }

        /// <summary>
        /// Runs the same check as IsValueInTextFieldValid, but reports only through the field's
        /// Error text, using the invalid-input message, and returns nothing.
        /// </summary>
        private void CheckIfTextFieldIsValid(EditText editText)
        {
            var textFieldType = int.Parse(editText.Tag.ToString());
            try
            {
                var minMaxValues = this.GetMinMaxValuesForSelectedTextField((TextFieldEnum)textFieldType);
                this._textFieldValidationService.Validate(editText.Text, (TextFieldEnum)textFieldType, minMaxValues);
            }
            catch
            {
                editText.Error = this.GetText("ErrorMessage.TextFieldInvalidInput");
            }
        }

        private void ConfigureInputFiltersEditText()
        {
            var runtimeVibration = this.FindViewById<EditText>(Resource.Id.runtime_vibration);
            var alarmResetDuration = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_duration);

            // Only these two fields accept decimals, so their key listeners allow digits plus the
            // current culture's decimal separator, for example "0123456789," under a comma-decimal
            // culture.
            runtimeVibration.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            alarmResetDuration.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            // Each field gets its own DecimalFilter, built from the configured maximum number
            // length and maximum decimal places.
            runtimeVibration.SetFilters(new Android.Text.IInputFilter[]
                {
                    new DecimalFilter(AppConfiguration.TextFieldValidation.NumberMaxLength, AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) 
                });
            alarmResetDuration.SetFilters(new Android.Text.IInputFilter[]
                {
                    new DecimalFilter(AppConfiguration.TextFieldValidation.NumberMaxLength, AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) 
                });
        }

        /// <summary>
        /// Pressing Done on the soft keyboard validates the field in place, so users get feedback
        /// without leaving it.
        /// </summary>
        private void ConfigureEditTextDoneActions()
        {
            var readingsPerAverage = this.FindViewById<EditText>(Resource.Id.readings_per_average);
            var runtimeVibration = this.FindViewById<EditText>(Resource.Id.runtime_vibration);
            var alarmResetInterval = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_interval);
            var alarmResetDuration = this.FindViewById<EditText>(Resource.Id.runtime_alarm_reset_duration);

            readingsPerAverage.EditorAction += (sender, e) =>
                {
                    this.handlerEditTextDoneAction(sender, e);
                };

            runtimeVibration.EditorAction += (sender, e) =>
                {
                    this.handlerEditTextDoneAction(sender, e);
                };

            alarmResetInterval.EditorAction += (sender, e) =>
                {
                    this.handlerEditTextDoneAction(sender, e);
                };

            alarmResetDuration.EditorAction += (sender, e) =>
                {
                    this.handlerEditTextDoneAction(sender, e);
                };
        }

        private void handlerEditTextDoneAction(object sender, TextView.EditorActionEventArgs e)
        {
            var editText = (EditText)sender;

            // Setting Handled reports the Done action to Android as consumed. The field is then
            // checked and the soft keyboard hidden.
            if (e.ActionId == ImeAction.Done)
            {
                e.Handled = true;
                this.CheckIfTextFieldIsValid(editText);
                this.DismissKeyboard();
            }
        }

        private void DismissKeyboard()
        {
            // CurrentFocus is null when no view has focus, and then there is no window token to
            // hide the keyboard from.
            var view = this.CurrentFocus;
            if (view != null)
            {
                var imm = (InputMethodManager)this.GetSystemService(
                    Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Bounds come from the view model's default low and high values for the given field; for
        /// example, ReadingsPerAverage yields (DefaultLowReadingsPerAverage,
        /// DefaultHighReadingsPerAverage). An unrecognized type throws, which both callers treat as
        /// an invalid field.
        /// </summary>
        private Tuple<double, double> GetMinMaxValuesForSelectedTextField(TextFieldEnum textFieldType)
        {
            double minValue, maxValue;
            switch (textFieldType)
            {
                case TextFieldEnum.ReadingsPerAverage:
                    minValue = this.MyViewModel.DefaultLowReadingsPerAverage;
                    maxValue = this.MyViewModel.DefaultHighReadingsPerAverage;
                    break;
                case TextFieldEnum.RuntimeVibrationLimit:
                    minValue = this.MyViewModel.DefaultLowRuntimeVibration;
                    maxValue = this.MyViewModel.DefaultHighRuntimeVibration;
                    break;
                case TextFieldEnum.AlarmResetInterval:
                    minValue = this.MyViewModel.DefaultLowAlarmResetInterval;
                    maxValue = this.MyViewModel.DefaultHighAlarmResetInterval;
                    break;
                case TextFieldEnum.AlarmResetDuration:
                    minValue = this.MyViewModel.DefaultLowRuntimeVibration;
                    maxValue = this.MyViewModel.DefaultHighRuntimeVibration;
                    break;
                default:
                    throw new Exception("Text Field is Not Recognized");
            }

            return new Tuple<double, double>(minValue, maxValue);
        }
    }
}
