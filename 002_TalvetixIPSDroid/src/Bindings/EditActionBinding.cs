/*
 * Runs a bound MvxCommand when the user presses Done on an EditText's soft keyboard. The
 * constructor subscribes to EditorAction, MvvmCross passes the command in through SetValueImpl,
 * and the handler hides the keyboard before executing the command. Dispose unsubscribes the same
 * handler.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Core.ViewModels;
using Android.Views.InputMethods;
using Android.Views;

namespace Talvetix.IPS.Droid.Bindings
{
    public class EditActionBinding : MvxAndroidTargetBinding
    {
        private MvxCommand _command;

        private EditText MyEditText => (EditText)Target;

        public EditActionBinding(EditText editText)
            : base(editText)
        {
            this.MyEditText.EditorAction += new EventHandler<TextView.EditorActionEventArgs>(this.HandleEditorAction);
        }

        protected override void SetValueImpl(object target, object value)
        {
            this._command = (MvxCommand)value;
        }

        private void HandleEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            // Other IME actions are left unhandled so the platform's default behaviour still runs;
            // only Done is marked handled below.
            e.Handled = false;
            if (e.ActionId != ImeAction.Done)
                return;

            this.ShowKeyboard(false);
            // The command is null until a value has been bound, but the keyboard is hidden either
            // way.
            if (this._command != null)
                this._command.Execute();
            e.Handled = true;
        }

        public override Type TargetType => typeof(MvxCommand);

        /// <summary>
        /// With OneTime mode the command is read once when the binding is set up, and later
        /// view-model changes are not pushed to it.
        /// </summary>
        public override MvxBindingMode DefaultMode => MvxBindingMode.OneTime;

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
                this.MyEditText.EditorAction -= new EventHandler<TextView.EditorActionEventArgs>(this.HandleEditorAction);
            base.Dispose(isDisposing);
        }


        private void ShowKeyboard(bool show)
        {
            InputMethodManager systemService = (InputMethodManager)this.AndroidGlobals.ApplicationContext.GetSystemService("input_method");
            if (show)
            {
                systemService.ShowSoftInput(MyEditText, ShowFlags.Forced);
            }
            else
            {
                systemService.HideSoftInputFromWindow(MyEditText.WindowToken, HideSoftInputFlags.None);
            }
        }
    }
}
