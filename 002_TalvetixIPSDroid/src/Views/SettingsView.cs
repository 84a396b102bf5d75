/*
 * Settings screen that edits three numeric fields and a unit-of-measure choice through
 * SettingsViewModel. Each field is validated when it loses focus, on the keyboard Done action, and
 * again on Save. Validation reads the field's TextFieldEnum from its Tag, takes the allowed range
 * from the view model's defaults, and treats any exception from
 * ITextFieldValidationService.Validate as invalid input, marking the field with an error. Save
 * runs SaveCommand only when all fields pass; otherwise it shows an alert. Handlers are attached
 * once in OnCreate, while radio state and input filters are reapplied in OnResume.
 */
using System;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Text;
using Android.Text.Method;
using Android.Content;
using Android.Views.InputMethods;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Droid.Filters;
using Talvetix.IPS.Droid.Extensions;
using MvvmCross.Platform;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Model;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Settings", ScreenOrientation = ScreenOrientation.Portrait)]
    public class SettingsView : BaseView
    {
        private ITextFieldValidationService _textFieldValidationService;
        private string _initialTextFieldValue;

        /// <summary>
        /// The validation service is resolved from the Mvx container when the activity object is
        /// constructed.
        /// </summary>
        public SettingsView()
        {
            _textFieldValidationService = Mvx.Resolve<ITextFieldValidationService>();
            _initialTextFieldValue = string.Empty;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.SettingsView);
            SetupSecondaryScreen("SettingsViewModel.Title", BaseViewModel.CloseCommand);

            // The Click, FocusChange and EditorAction handlers are attached once, with the layout.
            SetupEventHandlers();

            ConfigureEditTextDoneActions();
            ConfigureLostFocusEditText();
            ConfigureButtonActions();
        }

        /// <summary>
        /// Runs each time the screen returns so the radio buttons match the view model's current
        /// unit.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            InitializeUnitOfMeasure();
            ConfigureInputFiltersEditText();
        }

        private void ConfigureButtonActions()
        {
            Button saveButton = FindViewById<Button>(Resource.Id.settings_save_button);
            saveButton.Click += (sender, e) =>
            {
                if (AreTextFieldsValid())
                    MyViewModel.SaveCommand.Execute();
                else
                    ShowAlert();
            };
        }

        private void ShowAlert()
        {
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetTitle(GetText("Common.Error"));
            alert.SetMessage(GetText("ErrorMessage.TextField"));
            alert.SetButton2(GetText("Common.Ok"), (cw, ev) => { });
            alert.Show();
        }

        /// <summary>
        /// Checks the three fields in order with &amp;&amp;, so checking stops at the first invalid
        /// one and only that field gets an error marker. For example, if the days field fails, the
        /// other two are not checked.
        /// </summary>
        private bool AreTextFieldsValid()
        {
            EditText daysWithoutReadingsEditText = FindViewById<EditText>(Resource.Id.settings_days_without_readings);
            EditText alertIfNoNoiseMotionEditText = FindViewById<EditText>(Resource.Id.settings_alert_if_no_noise_or_motion);
            EditText alertIfNoNoiseMotionMetricEditText = FindViewById<EditText>(Resource.Id.settings_unit_of_time_alert_if_no_noise_or_motion);

            if (IsValueInTextFieldValid(daysWithoutReadingsEditText) && IsValueInTextFieldValid(alertIfNoNoiseMotionEditText) && IsValueInTextFieldValid(alertIfNoNoiseMotionMetricEditText))
                return true;

            return false;
        }

        /// <summary>
        /// Tag must hold a TextFieldEnum's integer value as a string. It is parsed outside the try,
        /// so a missing or non-numeric tag throws out of this method instead of counting as
        /// invalid.
        /// </summary>
        private bool IsValueInTextFieldValid(EditText editText)
        {
            TextFieldEnum textFieldType = (TextFieldEnum)int.Parse(editText.Tag.ToString());

            // Validate reports bad input by throwing. Any exception, including an unrecognized
            // field type from GetMinMaxValuesForSelectedTextField, sets the field's error text and
            // returns false.
            try
            {
                Tuple<double, double> minMaxValues = GetMinMaxValuesForSelectedTextField(textFieldType);
                _textFieldValidationService.Validate(editText.Text, textFieldType, minMaxValues);
                return true;
            }
            catch
            {
                editText.Error = GetText("ErrorMessage.TextFieldInvalidInput");
                return false;
            }
        }

        private void ConfigureLostFocusEditText()
        {
            EditText daysWithoutReadingsEditText = FindViewById<EditText>(Resource.Id.settings_days_without_readings);
            daysWithoutReadingsEditText.FocusChange += (sender, e) => handlerEditTextLostFocusEvent(sender, e);

            EditText alertIfNoNoiseMotionEditText = FindViewById<EditText>(Resource.Id.settings_alert_if_no_noise_or_motion);       
            alertIfNoNoiseMotionEditText.FocusChange += (sender, e) =>handlerEditTextLostFocusEvent(sender, e);

            EditText alertIfNoNoiseMotionMetricEditText = FindViewById<EditText>(Resource.Id.settings_unit_of_time_alert_if_no_noise_or_motion);
            alertIfNoNoiseMotionMetricEditText.FocusChange += (sender, e) =>handlerEditTextLostFocusEvent(sender, e);
            
        }

        /// <summary>
        /// Validates only when the field loses focus, not when it gains it.
        /// </summary>
        private void handlerEditTextLostFocusEvent(object sender, View.FocusChangeEventArgs e)
        {
            EditText textField = (EditText)sender;
            if( !e.HasFocus )
                CheckIfTextFieldIsValid(textField);
        }

        /// <summary>
        /// Same check as IsValueInTextFieldValid but returns no result; it gives per-field feedback
        /// on focus loss and on Done.
        /// </summary>
        private void CheckIfTextFieldIsValid(EditText editText)
        {
            TextFieldEnum textFieldType = (TextFieldEnum)int.Parse(editText.Tag.ToString());

            try
            {
                Tuple<double, double> minMaxValues = GetMinMaxValuesForSelectedTextField(textFieldType);
                _textFieldValidationService.Validate(editText.Text, textFieldType, minMaxValues);
            }
            catch
            {
                editText.Error = GetText("ErrorMessage.TextFieldInvalidInput");
            }
        }

        /// <summary>
        /// Only the Done action is consumed; other editor actions keep their default handling.
        /// Setting Handled stops the default Done behaviour, then the field is checked and the
        /// keyboard is hidden.
        /// </summary>
        private void handlerEditTextDoneAction(object sender, TextView.EditorActionEventArgs e)
        {
            EditText textField = (EditText)sender;
            if ( e.ActionId == ImeAction.Done )
            {
                e.Handled = true;
                CheckIfTextFieldIsValid(textField);
                DismissKeyboard();
            }
        }

        private void ConfigureEditTextDoneActions()
        {
            EditText daysWithoutReadingsEditText = FindViewById<EditText>(Resource.Id.settings_days_without_readings);
            daysWithoutReadingsEditText.EditorAction += (sender, e) =>handlerEditTextDoneAction(sender, e);

            EditText alertIfNoNoiseMotionEditText = FindViewById<EditText>(Resource.Id.settings_alert_if_no_noise_or_motion);
            alertIfNoNoiseMotionEditText.EditorAction += (sender, e) =>handlerEditTextDoneAction(sender, e);

            EditText alertIfNoNoiseMotionMetricEditText = FindViewById<EditText>(Resource.Id.settings_unit_of_time_alert_if_no_noise_or_motion);
            alertIfNoNoiseMotionMetricEditText.EditorAction += (sender, e) =>handlerEditTextDoneAction(sender, e);
        }

        /// <summary>
        /// Hides the soft keyboard using the focused view's window token; it does nothing when no
        /// view has focus.
        /// </summary>
        private void DismissKeyboard()
        {
            View view = this.CurrentFocus;
            if (view != null)
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);

                imm.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// Returns (min, max) as Item1 and Item2, read from the view model's defaults for the field
        /// type. An unknown type throws, which callers treat as invalid input.
        /// </summary>
        private Tuple<double, double> GetMinMaxValuesForSelectedTextField(TextFieldEnum textFieldType)
        {
            double minValue;
            double maxValue;

            switch (textFieldType)
            {
                case TextFieldEnum.devicesTimeOutFromOpenedService:
                    minValue = MyViewModel.DefaultLowReadingDays;
                    maxValue = MyViewModel.DefaultHighReadingDays;
                    break;
                case TextFieldEnum.alertTimeOutFromOpenedService:
                    minValue = MyViewModel.DefaultLowNoiseReductionValue;
                    maxValue = MyViewModel.DefaultHighNoiseReductionValue;
                    break;
                case TextFieldEnum.alertTimeOutFromOpenedServiceMetric:
                    minValue = MyViewModel.DefaultLowNoiseReductionMetricValue;
                    maxValue = MyViewModel.DefaultHighNoiseReductionMetricValue;
                    break;
                default:
                    throw new Exception("Text Field is Not Recognized");
            }

            return new Tuple<double, double>(minValue, maxValue);
        }

        /// <summary>
        /// Does not call the base, so the back key neither finishes the activity nor plays the exit
        /// transition here; CancelCommand decides what happens.
        /// </summary>
        public override void OnBackPressed()
        {
            MyViewModel.CancelCommand.Execute();
        }

        /// <summary>
        /// Sets both radio buttons from the view model, so one is checked for English or Metric and
        /// neither is checked for any other value.
        /// </summary>
        private void InitializeUnitOfMeasure()
        {
            FindViewById<RadioButton>(Resource.Id.radioMeasureEnglish).Checked = (MyViewModel.UnitOfMeasure == UnitsOfMeasureEnum.English);
            FindViewById<RadioButton>(Resource.Id.radioMeasureMetric).Checked = (MyViewModel.UnitOfMeasure == UnitsOfMeasureEnum.Metric);
        }

        private void SetupEventHandlers()
        {
            RadioButton radioMeasureEnglish = FindViewById<RadioButton>(Resource.Id.radioMeasureEnglish);
            RadioButton radioMeasureMetric = FindViewById<RadioButton>(Resource.Id.radioMeasureMetric);

            // Uses Click rather than a checked-change event, so setting Checked in
            // InitializeUnitOfMeasure does not run the command; only user taps do.
            radioMeasureEnglish.Click += (object sender, EventArgs ea) => {
                MyViewModel.SetUnitOfMeasureCommand.Execute(UnitsOfMeasureEnum.English);
            };

            radioMeasureMetric.Click += (object sender, EventArgs ea) => {
                MyViewModel.SetUnitOfMeasureCommand.Execute(UnitsOfMeasureEnum.Metric);
            };
        }

        private SettingsViewModel MyViewModel
        {
            get { return (SettingsViewModel)this.ViewModel; }
        }

        /// <summary>
        /// Limits keys to digits and the current culture's decimal separator, e.g. "." or ",". It
        /// also adds a DecimalFilter with different arguments for each of the two fields; the days
        /// field gets neither here.
        /// </summary>
        private void ConfigureInputFiltersEditText()
        {
            TextView alertIfNoNoiseMotionEditText = FindViewById<EditText>(Resource.Id.settings_alert_if_no_noise_or_motion);
            alertIfNoNoiseMotionEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 
            alertIfNoNoiseMotionEditText.SetFilters(new IInputFilter[] 
            { 
                new DecimalFilter(1,3)
            });

            TextView alertIfNoNoiseMotionMetricEditText = FindViewById<EditText>(Resource.Id.settings_unit_of_time_alert_if_no_noise_or_motion);
            alertIfNoNoiseMotionMetricEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 
            alertIfNoNoiseMotionMetricEditText.SetFilters(new IInputFilter[] 
            { 
                new DecimalFilter(2,1)
            });
        }
    }
}
