/*
 * One-way binding that shows an int drawable resource id from the view model in the ImageView.
 */
using System;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;

namespace Talvetix.IPS.Droid.Bindings
{
    public class ImageSourceBinding : MvxAndroidTargetBinding
    {
        private ImageView MyImageView
        { get { return (ImageView)Target; } }

        public ImageSourceBinding(ImageView imageView) : base(imageView) { }

        protected override void SetValueImpl(object target, object value)
        {
            // The value is unboxed straight to int, so the source property must be exactly int; a
            // long or null throws.
            MyImageView.SetImageResource((int)value);
        }

        public override Type TargetType
        {
            get { return typeof(int); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.OneWay; }
        }
    }
}
