/*
 * Two-way binding that edits the time of day of a DateTime by tapping a view. Values from the view
 * model are stored in _when. A click opens a TimePickerDialog on the current top activity,
 * starting at _when's hour and minute. The dialog callback builds a new DateTime and sends it to
 * the view model. SubscribeToEvents attaches the click handler and Dispose removes it.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding;
using MvvmCross.Binding.Droid.Target;
using Talvetix.IPS.Droid.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Talvetix.IPS.Droid.Bindings
{
    public class TimePickerBinding : MvxAndroidTargetBinding
    {
        private View MyView
        { get { return (View)Target; } }
        private DateTime _when;
        private const string TimePickerName = "timePicker";

        public TimePickerBinding(View view) : base(view) { }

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
            var timePickerDialog =
            new TimePickerDialog(GetView(), TimePickerCallback, _when.Hour, _when.Minute, false);
            timePickerDialog.Show();
        }

        private void TimePickerCallback(object sender, TimePickerDialog.TimeSetEventArgs e)
        {
            // The date part comes from today, not from _when, and seconds are zeroed. A bound
            // value dated two days ago, set to 14:30 in the dialog, comes back as today at
            // 14:30:00.
            _when = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, e.HourOfDay, e.Minute, 0);
            FireValueChanged(_when);
        }

        /// <summary>
        /// The top activity must be a BaseView or the cast throws.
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
