/*
 * One-way binding that opens or closes the soft keyboard for an EditText from a bool. True forces
 * the keyboard up for this view; false hides it using the view's window token.
 */
using System;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;

namespace Talvetix.IPS.Droid.Bindings
{
    public class ShowKeyboardBinding<T> : MvxAndroidTargetBinding where T : EditText
    {
        private T MyView
        { get { return (T)Target; } }

        public ShowKeyboardBinding(T editText) : base(editText) { }

        protected override void SetValueImpl(object target, object value)
        {
            // The manager is fetched from the application context on each update. The type comes
            // from Android.Views.InputMethods, not from this app's Extensions namespace.
            var inputMethodManager = (InputMethodManager)AndroidGlobals.ApplicationContext.GetSystemService(Android.Content.Context.InputMethodService);

            if ((bool)value)
            {
                inputMethodManager.ShowSoftInput(MyView, ShowFlags.Forced);
            }
            else
            {
                // Hiding targets the window holding the view, so it only acts while the view is
                // attached to a window.
                inputMethodManager.HideSoftInputFromWindow(MyView.WindowToken, HideSoftInputFlags.None);
            }
        }

        public override Type TargetType
        {
            get { return typeof(bool); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
