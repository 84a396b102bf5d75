/*
 * Two-way binding that edits a DateTime by tapping a view. Values from the view model are only
 * stored in _when. A click opens a DatePickerFragment on the current top activity, starting at
 * that date. The picker's callback updates _when and sends the chosen date to the view model.
 */
using System;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using Talvetix.IPS.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Talvetix.IPS.Droid.Bindings
{
    public class DatePickerBinding : MvxAndroidTargetBinding
    {
        private View MyView
        { get { return (View) Target; } }
        /// <summary>
        /// Last known date, whether it came from the source or from the picker. It seeds the next
        /// dialog.
        /// </summary>
        private DateTime _when;
        private const string DatePickerName = "datePicker";

        public DatePickerBinding(View view) : base(view) { }

        protected override void SetValueImpl(object target, object value)
        {
            _when = (DateTime)value;
        }

        public override void SubscribeToEvents()
        {
            MyView.Click += OnClick;
        }

        private void OnClick(object sender, EventArgs eventArgs)
        { 
            var view = GetView();
            // _when is updated before firing, so a second click opens at the picked date even if
            // the source never echoes it back.
            DatePickerFragment.NewInstance(_when, when => { _when = when; FireValueChanged(when); })
                .Show(view.SupportFragmentManager, DatePickerName);
        }

        /// <summary>
        /// The cast gives access to SupportFragmentManager; a top activity that is not a BaseView
        /// throws InvalidCastException.
        /// </summary>
        private BaseView GetView()
        {
            return (BaseView)(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
        }

        public override Type TargetType
        {
            get { return typeof(DateTime); }
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        protected override void Dispose(bool isDisposing)
        {
            if (isDisposing)
            {
                MyView.Click -= OnClick;
            }
            base.Dispose(isDisposing);
        }
    }
}
