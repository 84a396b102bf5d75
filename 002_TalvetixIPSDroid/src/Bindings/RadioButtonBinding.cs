using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;

namespace Talvetix.IPS.Droid.Bindings
{
    public class RadioButtonBinding : MvxAndroidTargetBinding
    {
        private RadioButton MyRadioButton
        { get { return (RadioButton)Target; } }

        public RadioButtonBinding(RadioButton button) : base(button) { }

        /// <summary>
        /// A null value throws when unboxed, so the source must always hold a bool.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            MyRadioButton.Checked = (bool)value;
        }

        public override void SubscribeToEvents()
        {
            base.SubscribeToEvents();
            MyRadioButton.CheckedChange += OnCheckChanged;
        }

        /// <summary>
        /// Sends event only if a button is clicked to detect changes in selection.
        /// When unselecting a button this method is not fired because of the radio button group behavior.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="eventArgs">A valid Event handler.</param>
        private void OnCheckChanged(object sender, RadioButton.CheckedChangeEventArgs eventArgs)
        {
            if (eventArgs.IsChecked)
            {
                FireValueChanged(eventArgs.IsChecked);
            }
        }

        public override Type TargetType
        {
            get { return typeof(bool); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                MyRadioButton.CheckedChange -= OnCheckChanged;
            }
            base.Dispose(isDisposing);
        }
    }
}
