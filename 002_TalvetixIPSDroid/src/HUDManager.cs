/*
 * Shows and hides one progress dialog, and short toasts, for a BaseView activity. The activity and
 * the current dialog are both held through WeakReference. Each call first checks that the activity
 * is still usable, and all UI work is posted with RunOnUiThread. ShowBusy and ShowProgress call
 * Hide first, so an earlier dialog is dismissed before a new one appears, and UpdateProgress
 * changes the dialog last shown.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Widget;
using Talvetix.IPS.Core;
using Talvetix.IPS.Droid.Views;
using System;

namespace Talvetix.IPS.Droid
{
	public class HUDManager
	{
		WeakReference _baseView = null;

		WeakReference _dialog = null;

		public HUDManager(BaseView baseView)
		{
			this._baseView = new WeakReference(baseView);
		}

		public BaseView MyView
		{
			get { return _baseView.Target as BaseView; }
		}

		public ProgressDialog MyDialog
		{
			// _dialog starts null, so this is read only after IsDialogValid has returned true.
			get { return _dialog.Target as ProgressDialog; }
		}

		public void ShowBusy(string message, Action action = null)
		{
			if (!IsViewValid())
				return;

			Hide();
			MyView.RunOnUiThread(() =>
			 {
				 // The new dialog is held only weakly by the manager; once it is collected,
				 // IsDialogValid turns false and Hide does nothing.
				 var hud = new ProgressDialog(MyView, Resource.Style.ScreenWait);
				 _dialog = new WeakReference(hud);
				 // message is a text key passed to GetText; null falls back to the
				 // "Common.Loading" key.
				 hud.SetMessage(MyView.GetText(message ?? "Common.Loading"));
				 hud.SetProgressStyle(ProgressDialogStyle.Spinner);

				 // Pre-Lollipop workaround for translucent activities with a PD
				 // https://code.google.com/p/android/issues/detail?id=3916
				 if ((int)Build.VERSION.SdkInt < 21)
				 {
					 hud.Window.SetBackgroundDrawable(new ColorDrawable(Android.Graphics.Color.Transparent));
				 }

				 hud.Indeterminate = true;

				 if (action != null)
				 {
					 // With an action the dialog can be cancelled by back, by an outside touch or
					 // by its Cancel button, and each of these runs the action.
					 hud.SetCancelable(true);
					 hud.SetCanceledOnTouchOutside(true);
					 hud.CancelEvent += (sender, e) => action();
					 hud.SetButton2(MyView.GetText("Common.Cancel"), (sender, e) => action());
				 }

				 hud.Show();
			 });
		}

		public void ShowProgress(string message, int progress, Action action = null)
		{
			if (!IsViewValid())
				return;

			Hide();
			MyView.RunOnUiThread(() =>
			{
				 var hud = new ProgressDialog(MyView);
				 _dialog = new WeakReference(hud);
				 hud.SetMessage(MyView.GetText(message ?? "Common.Loading"));
				 hud.Indeterminate = false;
				 // The progress is measured against the dialog's maximum, 100 unless changed.
				 hud.Progress = progress;

				 if (action != null)
				 {
					 hud.SetCancelable(true);
					 // The action runs when the user cancels, not when Hide dismisses the dialog.
					 hud.CancelEvent += (sender, e) => action();
				 }

				 hud.Show();
			});
		}

		public void UpdateProgress(int progress)
		{
			if (!IsViewValid())
			{
				// A dead activity also dismisses any dialog still held.
				Hide();
				return;
			}
			if (!IsDialogValid())
				return;

			MyView.RunOnUiThread(() =>
			{
				MyDialog.Progress = progress;
			});
		}

		public void Hide()
		{
			try
			{
				// The dialog's Java peer may already be disposed; that case is treated as nothing
				// to hide.
				if (!IsDialogValid() || !MyDialog.IsShowing)
					return;
			}
			catch (System.ObjectDisposedException ode)
			{
				return;
			}

			MyView.RunOnUiThread(() =>
			{
				MyDialog.Dismiss();
			});
		}

		public void ShowMessage(string message)
		{
			if (!IsViewValid())
				return;

			MyView.RunOnUiThread(() =>
			{
				var toast = Toast.MakeText(MyView, message, ToastLength.Short);
				toast.View.SetBackgroundResource(Resource.Drawable.toast_frame);
				toast.Show();
			});
		}

		private bool IsViewValid()
		{
			if (_baseView.IsAlive && _baseView.Target != null && !MyView.IsFinishing && !MyView.IsDestroyed)
				return true;
			return false;
		}

		private bool IsDialogValid()
		{
			if (_dialog == null || !_dialog.IsAlive || _dialog.Target == null)
				return false;
			return true;
		}
	}
}
