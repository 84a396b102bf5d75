/*
 * When the bound view is clicked, finds an EditText whose tag equals a bound string, makes it
 * focusable, focuses it and forces the soft keyboard open. The tag arrives through SetValueImpl.
 * The Click handler is attached in the constructor and detached in Dispose.
 */
using MvvmCross.Binding.Droid.Target;
using MvvmCross.Binding;
using System;
using Android.Views;
using Android.Widget;
using Android.Views.InputMethods;

namespace Talvetix.IPS.Droid.Bindings
{
	public class SetFocusBinding : MvxAndroidTargetBinding
	{
		private string _tag;
		private View MyView => (View)this.Target;

		public SetFocusBinding(View view)
			: base(view)
		{
			this.MyView.Click += new EventHandler(HandleOnClick);
		}

		private void HandleOnClick(object sender, EventArgs eventArgs)
		{
			// Clicks before a tag is bound do nothing.
			if (this._tag == null)
				return;

			// FindViewWithTag searches this view and its descendants, so the target must sit
			// inside the clicked view. A match that is not an EditText makes the cast throw.
			EditText view = (EditText)this.MyView.FindViewWithTag((Java.Lang.Object)this._tag);
			if (view == null)
				return;
			view.Focusable = true;
			view.FocusableInTouchMode = true;
			view.RequestFocus();
			this.ShowKeyboard(view, true);
		}

		protected override void SetValueImpl(object target, object value)
		{
			this._tag = (string)value;
		}


		public override Type TargetType => typeof(string);

		public override MvxBindingMode DefaultMode => MvxBindingMode.OneTime;

		protected override void Dispose(bool isDisposing)
		{
			if (isDisposing)
				this.MyView.Click -= new EventHandler(HandleOnClick);
			base.Dispose(isDisposing);
		}


		private void ShowKeyboard(EditText editText, bool show)
		{
			InputMethodManager systemService = (InputMethodManager)this.AndroidGlobals.ApplicationContext.GetSystemService("input_method");
			if (show)
			{
				systemService.ShowSoftInput(editText, ShowFlags.Forced);
			}
			else
			{
				systemService.HideSoftInputFromWindow(editText.WindowToken, HideSoftInputFlags.None);
			}
		}
	}
}
