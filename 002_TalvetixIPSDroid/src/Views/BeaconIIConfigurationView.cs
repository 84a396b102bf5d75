/*
 * Builds the Beacon II configuration screen. Once the view model is set, it loads the layout and
 * wires six threshold fields: low and high vibration, temperature and runtime. Each field is
 * checked when it loses focus or when its Done key is pressed, and all six are checked again
 * before Save runs the view model's SaveCommand. A check reads the field's TextFieldEnum from its
 * Tag, takes a min and max range from the view model's default values, and passes both to the
 * injected ITextFieldValidationService; any exception counts as invalid and puts an error mark on
 * the field. Three of the fields also get keyboard and decimal input limits.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Android.Text;
using Android.Text.Method;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Models.Domain;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core;
using Talvetix.IPS.Droid.Filters;
using System.Globalization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Droid.Views
{
    [Activity(Label = "Beacon II Configuration", WindowSoftInputMode = SoftInput.StateHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class BeaconIIConfigurationView : BeaconConfigurationView
    {
        /// <summary>
        /// Resolved once in the constructor and used by every validation path. Its Validate call
        /// reports a bad value by throwing rather than by returning a result.
        /// </summary>
        ITextFieldValidationService _textFieldValidationService;
        string _initialTextFieldValue;
   

        public BeaconIIConfigurationView()
        {
            // Taken from the MvvmCross container while the activity is being constructed, so the
            // service must already be registered when this view is created.
            _textFieldValidationService = Mvx.Resolve<ITextFieldValidationService>();
            _initialTextFieldValue = string.Empty;
        }

        /// <summary>
        /// Null when the bound view model is not a BeaconIIConfigurationViewModel, and every member
        /// below that reads it then hits a null reference.
        /// </summary>
        protected BeaconIIConfigurationViewModel MyViewModel
        {
            get
            {
                return this.ViewModel as BeaconIIConfigurationViewModel;
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // The layout must be in place before the Configure calls below, because each of them
            // looks up its fields with FindViewById.
            this.SetContentView(Resource.Layout.BeaconIIConfigurationView);

            // While pairing, the secondary screen is set up with the title only; otherwise
            // CancelCommand is passed as well.
            if (MyViewModel.IsPairing)
                SetupSecondaryScreen("BeaconIIConfigurationViewModel.Title");
            else
                SetupSecondaryScreen("BeaconIIConfigurationViewModel.Title", MyViewModel.CancelCommand);

            ConfigureEditTextDoneActions();
            ConfigureInputFiltersEditText();
            ConfigureLostFocusEditText();
            ConfigureButtonActions();
        }

        /// <summary>
        /// Configures the button actions.
        /// </summary>
        void ConfigureButtonActions()
        {
            // Save runs only when every field passes. Otherwise an alert is shown and the view
            // model is not called.
            var saveButton = FindViewById<Button>(Resource.Id.save_button);
            saveButton.Click += (sender, e) =>
            {
                if (AreTextFieldsValid() == false)
                {
                    ShowAlert();
                    return;
                }
                MyViewModel.SaveCommand.Execute();
            };
        }

        /// <summary>
        /// Shows the alert.
        /// </summary>
        void ShowAlert()
        {
            // The title, the message and the button text all come from GetText resource keys.
            AlertDialog alert = new AlertDialog.Builder(this).Create();
            alert.SetTitle(GetText("Common.Error"));
            alert.SetMessage(GetText("ErrorMessage.TextField"));
            // The button's handler does nothing itself, so pressing it just closes the dialog.
            alert.SetButton2(GetText("Common.Ok"), (c, ev) =>
            {
                return;
            });
            alert.Show();
        }

        /// <summary>
        /// Determines whether the values in all text fields are valid.
        /// </summary>
        bool AreTextFieldsValid()
        {
            var lowVibrationEditText = FindViewById<EditText>(Resource.Id.low_vibration_edit_text);
            var highVibrationEditText = FindViewById<EditText>(Resource.Id.high_vibration_edit_text);
            var lowTempEditText = FindViewById<EditText>(Resource.Id.low_temperature_edit_text);
            var highTempEditText = FindViewById<EditText>(Resource.Id.high_temperature_edit_text);
            var lowRunTimeEditText = FindViewById<EditText>(Resource.Id.low_runtime_edit_text);
            var highRunTimeEditText = FindViewById<EditText>(Resource.Id.high_runtime_edit_text);

            // The && chain stops at the first failing field, so only that field gets an error
            // mark. For example, with low vibration invalid, the other five fields are not checked
            // on this pass.
            if (IsValueInTextFieldValid(lowVibrationEditText)
                    && IsValueInTextFieldValid(highVibrationEditText)
                        && IsValueInTextFieldValid(lowTempEditText)
                            && IsValueInTextFieldValid(highTempEditText)
                                && IsValueInTextFieldValid(lowRunTimeEditText)
                                    && IsValueInTextFieldValid(highRunTimeEditText))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Determines whether this instance is value in text field valid the specified editText.
        /// </summary>
        /// <param name="editText">The edit text.</param>
        bool IsValueInTextFieldValid(EditText editText)
        {
            // The Tag must hold the integer value of the field's TextFieldEnum as text. Parsing
            // happens before the try, so only range lookup and validation failures are caught
            // below.
            var value = int.Parse(editText.Tag.ToString());
            var selectedTextFieldType = (TextFieldEnum)value;

            try
            {
                // A range lookup failure and a rejected value both land in the catch, and either
                // one marks the field with the same error text.
                var minMaxValues = GetMinMaxValuesForSelectedTextField(selectedTextFieldType);
                _textFieldValidationService.Validate(editText.Text, selectedTextFieldType, minMaxValues);
                return true;
            }
            catch
            {
                editText.Error = GetText("ErrorMessage.TextFieldInvalidInput");
                return false;
            }
        }

        /// <summary>
        /// Configures the loose focus edit text.
        /// </summary>
        void ConfigureLostFocusEditText()
        {
            // Each of the six fields gets its own subscription to one shared handler, and the
            // sender tells the handler which field changed.
            var lowVibrationEditText = FindViewById<EditText>(Resource.Id.low_vibration_edit_text);
            var highVibrationEditText = FindViewById<EditText>(Resource.Id.high_vibration_edit_text);
            var lowTempEditText = FindViewById<EditText>(Resource.Id.low_temperature_edit_text);
            var highTempEditText = FindViewById<EditText>(Resource.Id.high_temperature_edit_text);
            var lowRunTimeEditText = FindViewById<EditText>(Resource.Id.low_runtime_edit_text);
            var highRunTimeEditText = FindViewById<EditText>(Resource.Id.high_runtime_edit_text);

            // FocusChange fires both when the field gains focus and when it loses it; the shared
            // handler acts only on the loss.
            lowVibrationEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };

            highVibrationEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };

            lowTempEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };

            highTempEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };

            lowRunTimeEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };

            highRunTimeEditText.FocusChange += (sender, e) =>
            {
                handlerEditTextLostFocusEvent(sender, e);
            };
        }

        /// <summary>
        /// Handlers the edit text lost focus event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Android.Views.View.FocusChangeEventArgs"/> instance containing the event data.</param>
        void handlerEditTextLostFocusEvent(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            var editText = (EditText)sender;
            // Validation runs when focus leaves the field, not when it arrives.
            if (e.HasFocus == false)
            {
                CheckIfTextFieldIsValid(editText);
            }
        }

        /// <summary>
        /// Checks if text field is valid.
        /// </summary>
        /// <param name="editText">The edit text.</param>
        void CheckIfTextFieldIsValid(EditText editText)
        {
            // Does the same lookup and validation as IsValueInTextFieldValid but returns nothing.
            // Its only outcome is the error mark on a failing field, which the Done and focus-loss
            // handlers rely on.
            var value = int.Parse(editText.Tag.ToString());
            var selectedTextFieldType = (TextFieldEnum)value;

            try
            {
                var minMaxValues = GetMinMaxValuesForSelectedTextField(selectedTextFieldType);
                _textFieldValidationService.Validate(editText.Text, selectedTextFieldType, minMaxValues);
            }
            catch
            {
                editText.Error = GetText("ErrorMessage.TextFieldInvalidInput");
            }
        }

        /// <summary>
        /// Configures the input filters edit text.
        /// </summary>
        void ConfigureInputFiltersEditText()
        {
            var lowVibrationEditText = FindViewById<EditText>(Resource.Id.low_vibration_edit_text);
            var highVibrationEditText = FindViewById<EditText>(Resource.Id.high_vibration_edit_text);
            var lowTempEditText = FindViewById<EditText>(Resource.Id.low_temperature_edit_text);

            // Only low vibration, high vibration and low temperature get these limits. Keys are
            // restricted to digits plus the current culture's decimal separator, for example
            // "0123456789." under en-US or "0123456789," under de-DE.
            lowVibrationEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            highVibrationEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
            lowTempEditText.KeyListener = DigitsKeyListener.GetInstance("0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            // SetFilters replaces any filters the field already had, so the DecimalFilter, sized
            // by the AppConfiguration length limits, becomes the only filter on each of these
            // fields.
            lowVibrationEditText.SetFilters(new IInputFilter[] { new DecimalFilter(AppConfiguration.TextFieldValidation.NumberMaxLength, AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) });
            highVibrationEditText.SetFilters(new IInputFilter[] { new DecimalFilter(AppConfiguration.TextFieldValidation.NumberMaxLength, AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) });
            lowTempEditText.SetFilters(new IInputFilter[] { new DecimalFilter(AppConfiguration.TextFieldValidation.NumberMaxLength, AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) });
        }

        /// <summary>
        /// Handlers the edit text done action.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Android.Widget.TextView.EditorActionEventArgs"/> instance containing the event data.</param>
        void handlerEditTextDoneAction(object sender, Android.Widget.TextView.EditorActionEventArgs e)
        {
            var editText = (EditText)sender;
            // Only the Done action is handled here. Marking it Handled consumes the event, then
            // the field is checked and the keyboard is hidden.
            if (e.ActionId == Android.Views.InputMethods.ImeAction.Done)
            {
                e.Handled = true;
                CheckIfTextFieldIsValid(editText);
                // The keyboard is hidden even when the value fails, which leaves the error mark
                // visible on the field.
                DismissKeyboard();
            }
        }

        /// <summary>
        /// Configures the edit text done actions.
        /// </summary>
        void ConfigureEditTextDoneActions()
        {
            var lowVibrationEditText = FindViewById<EditText>(Resource.Id.low_vibration_edit_text);
            var highVibrationEditText = FindViewById<EditText>(Resource.Id.high_vibration_edit_text);
            var lowTempEditText = FindViewById<EditText>(Resource.Id.low_temperature_edit_text);
            var highTempEditText = FindViewById<EditText>(Resource.Id.high_temperature_edit_text);
            var lowRunTimeEditText = FindViewById<EditText>(Resource.Id.low_runtime_edit_text);
            var highRunTimeEditText = FindViewById<EditText>(Resource.Id.high_runtime_edit_text);

            lowVibrationEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };

            highVibrationEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };

            lowTempEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };

            highTempEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };

            lowRunTimeEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };

            highRunTimeEditText.EditorAction += (sender, e) =>
            {
                handlerEditTextDoneAction(sender, e);
            };
        }

        /// <summary>
        /// Dismisses the keyboard.
        /// </summary>
        void DismissKeyboard()
        {
            // The keyboard is hidden through the focused view's window token. With nothing focused
            // there is no token, so the call is skipped.
            View view = this.CurrentFocus;
            if (view != null)
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(Context.InputMethodService);
                imm.HideSoftInputFromWindow(view.WindowToken, 0);
            }
        }

        /// <summary>
        /// Gets the minimum and maximum values for selected text field.
        /// </summary>
        /// <param name="textFieldType">Type of the text field.</param>
        Tuple<double, double> GetMinMaxValuesForSelectedTextField(TextFieldEnum textFieldType)
        {
            double minVal;
            double maxVal;

            // Ranges come from the view model's default low and high values. For example, a
            // HighTemperature field is checked against (DefaultLowTemperature,
            // DefaultHighTemperature), returned as (min, max).
            switch (textFieldType)
            {
                // All three vibration types share one range.
                case TextFieldEnum.HighVibration:
                case TextFieldEnum.LowVibration:
                case TextFieldEnum.HighVibrationAlarm:
                    minVal = MyViewModel.DefaultLowVibration;
                    maxVal = MyViewModel.DefaultHighVibration;
                    break;
                case TextFieldEnum.HighTemperature:
                    minVal = MyViewModel.DefaultLowTemperature;
                    maxVal = MyViewModel.DefaultHighTemperature;
                    break;
                case TextFieldEnum.HighRuntime:
                    minVal = MyViewModel.DefaultLowRuntime;
                    maxVal = MyViewModel.DefaultHighRuntime;
                    break;
                case TextFieldEnum.ReadInterval:
                    minVal = MyViewModel.DefaultLowReadInterval;
                    maxVal = MyViewModel.DefaultHighReadInterval;
                    break;
                // Any type not listed here throws. Both callers catch the exception and mark the
                // field invalid, exactly as they do for a rejected value.
                default:
                    throw new Exception("Text Field is Not Recognized");
            }
            return new Tuple<double, double>(minVal, maxVal);
        }

        #region BaseView Methods

        /// <summary>
        /// Raises the back pressed event.
        /// </summary>
        public override void OnBackPressed()
        {
            // Back runs CancelCommand instead of the base behaviour, so leaving the screen goes
            // through the view model.
            MyViewModel.CancelCommand.Execute();
        }

        #endregion
    }
}
