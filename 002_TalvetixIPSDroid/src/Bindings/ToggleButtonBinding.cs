/*
 * One-way binding that uses the bound string as a key prefix for a toggle button's labels. The on
 * label is looked up as the prefix plus ".ON" and the off label as the prefix plus ".OFF", both
 * through IMvxTextProvider. Both labels are stored on the button, and the visible text is set to
 * whichever matches the current Checked state.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Droid.Bindings
{
    public class ToggleButtonBinding : MvxAndroidTargetBinding
    {
        private ToggleButton MyToggleButton
        { get { return (ToggleButton)Target; } }

        public ToggleButtonBinding(ToggleButton button) : base(button) { }

        protected override void SetValueImpl(object target, object value)
        {
            var textProvider = Mvx.Resolve<IMvxTextProvider>();

            var preKey = (string)value;
            // Text is set directly, to the label of the button's state, because assigning TextOn
            // and TextOff alone does not refresh the visible label.
            MyToggleButton.Text = MyToggleButton.Checked ? getOnLabel(textProvider, preKey) : getOffLabel(textProvider, preKey);
            // TextOff and TextOn are stored as well, so later toggles by the user switch to the
            // localized labels.
            MyToggleButton.TextOff = getOffLabel(textProvider, preKey);
            MyToggleButton.TextOn = getOnLabel(textProvider, preKey);
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }

        private string getOnLabel(IMvxTextProvider textProvider, string preKey)
        {
            // For the prefix "Sound" this looks up the key "Sound.ON".
            return textProvider.GetText("", "", string.Format("{0}.ON", preKey));
        }

        private string getOffLabel(IMvxTextProvider textProvider, string preKey)
        {
            return textProvider.GetText("", "", string.Format("{0}.OFF", preKey));
        }
    }
}
