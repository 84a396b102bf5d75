/*
 * One-way binding that treats the bound string as a localization key. It looks the key up through
 * IMvxTextProvider with empty namespace and type names and shows the result as the EditText's
 * hint.
 */
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Localization;
using MvvmCross.Platform;
using System;

namespace Talvetix.IPS.Droid.Bindings
{
    public class HintTextBinding : MvxAndroidTargetBinding
    {
        public HintTextBinding(EditText editText) : base(editText) { }

        protected override void SetValueImpl(object target, object value)
        {
            // The provider is resolved again on every update rather than kept.
            var textProvider = Mvx.Resolve<IMvxTextProvider>();
            ((EditText)target).Hint = textProvider.GetText("", "", (string)value);
        }

        public override Type TargetType
        {
            get { return typeof(string); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
