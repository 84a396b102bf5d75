/*
 * Clears a bound string property whenever the view is tapped. Each click pushes an empty string to
 * the view model through FireValueChanged, and values coming from the view model are ignored.
 * SubscribeToEvents attaches the click handler and Dispose removes it.
 */
using System;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;

namespace Talvetix.IPS.Droid.Bindings
{
    public class ClearTextBinding<T> : MvxAndroidTargetBinding where T : View
    {
        private T MyView
        { get { return (T)Target; } }

        public ClearTextBinding(T textView) : base(textView) { }

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            MyView.Click += ClearText;
        }

        /// <summary>
        /// Sends event to reset text.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">A valid Event handler.</param>
        private void ClearText(object sender, EventArgs eventArgs)
        {
            FireValueChanged(string.Empty);
        }

        /// <summary>
        /// Incoming values are discarded, so this binding never changes the view; it only writes
        /// toward the source.
        /// </summary>
        protected override void SetValueImpl(object target, object value) { }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// The empty string reaches the view model only in the target-to-source direction, which
        /// TwoWay turns on.
        /// </summary>
        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                MyView.Click -= ClearText;
            }
            base.Dispose(isDisposing);
        }
    }
}
