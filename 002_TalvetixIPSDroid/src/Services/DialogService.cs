/*
 * Shows modal alert dialogs on the current top MvvmCross activity and exposes the user's choice as
 * a task. Each public method posts dialog construction to the application's main synchronization
 * context and returns a TaskCompletionSource task, which a button or list-item handler completes.
 * The general dialog runs the optional commands from the configuration and translates labels
 * through a shared language binder. The Bluetooth dialog instead opens the system Bluetooth
 * settings screen on a positive answer.
 */
namespace Talvetix.IPS.Droid.Services
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Android.Content;
    using Android.Support.V7.App;

    using Talvetix.IPS.Core;
    using Talvetix.IPS.Core.Contracts.Services;
    using Talvetix.IPS.Core.Utilities;
    using Talvetix.IPS.Droid.Extensions;
    using Talvetix.IPS.Droid.Views;

    using MvvmCross.Droid.Platform;
    using MvvmCross.Localization;
    using MvvmCross.Platform;
    using MvvmCross.Platform.Droid.Platform;

    using Android.Provider;
    public class DialogService : IDialogService
    {
        public DialogService()
        {
        }

        public Task ShowDialog(DialogConfiguration configuration)
        {
            return this.Alert(configuration);
        }

        /// <summary>
        /// Builds a new binder on every read, using an empty namespace and this class's type name
        /// to look up localized text.
        /// </summary>
        public IMvxLanguageBinder TextSource
        {
            get
            {
                return new MvxSharedLanguageBinder(string.Empty, this.GetType().Name);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the top activity is not an AppCompatActivity.
        /// </summary>
        protected AppCompatActivity CurrentActivity
        {
            get
            {
                return (AppCompatActivity)Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            }
        }

        /// <summary>
        /// Returns at once. The task later completes with true for the positive button or an item
        /// tap, and with false for the negative button, each after any attached command has run.
        /// </summary>
        private Task Alert(DialogConfiguration configuration)
        {
            var tcs = new TaskCompletionSource<bool>();
            // Dialog building is posted to the main-thread context because Android views must be
            // created and shown on the UI thread.
            Android.App.Application.SynchronizationContext.Post(
                ignored =>
                    {
                        int dialogTheme = Resource.Style.ThemeIPSDialog;
                        AlertDialog.Builder builder = new AlertDialog.Builder(this.CurrentActivity, dialogTheme);

                        // A null label leaves that button off the dialog, so a configuration with
                        // neither label shows only list items, or just the title and message.
                        if (configuration.YesLabel != null)
                        {
                            builder.SetPositiveButton(
                                this.GetText(configuration.YesLabel),
                                (e, h) =>
                                    {
                                        if (configuration.YesCommand != null)
                                        {
                                            configuration.YesCommand.Execute();
                                        }

                                        tcs.SetResult(true);
                                    });
                        }

                        if (configuration.NoLabel != null)
                        {
                            builder.SetNegativeButton(
                                this.GetText(configuration.NoLabel),
                                (e, h) =>
                                    {
                                        if (configuration.NoCommand != null)
                                        {
                                            configuration.NoCommand.Execute();
                                        }

                                        tcs.SetResult(false);
                                    });
                        }

                        // Actions whose label is null are dropped. The query is lazy and is
                        // filtered again on each use, so positions in itemsArray and in ElementAt
                        // below stay aligned.
                        var otherItems =
                            configuration.OtherActions.Where(x => x.Item1 != null);
                        if (otherItems.Any())
                        {
                            var itemsArray = otherItems.Select(x => this.GetText(x.Item1)).ToArray();
                            builder.SetItems(
                                itemsArray,
                                (sender, e) =>
                                    {
                                        // e.Which is the tapped position in the filtered list. For
                                        // example, OtherActions [(null, a), ("Copy", b), ("Mail",
                                        // c)] shows Copy and Mail, and tapping Mail (Which 1) runs
                                        // c.
                                        var command = otherItems.ElementAt(e.Which).Item2;
                                        if (command != null)
                                        {
                                            command.Execute();
                                        }

                                        tcs.SetResult(true);
                                    });
                        }

                        // With a list, the message becomes the title and no message is set,
                        // because an Android alert dialog shows a message in place of its item
                        // list.
                        if (otherItems.Any())
                        {
                            builder.SetTitle(this.GetText(configuration.Message));
                        }
                        else
                        {
                            builder.SetTitle(this.GetText(configuration.Title));
                            builder.SetMessage(this.GetText(configuration.Message));    
                        }
                        
                        var dialog = builder.Create();
                        dialog.Show();
                    },
                null);

            return tcs.Task;
        }

        public Task ShowBLEDialog(DialogConfiguration configuration)
        {
            return this.AlertBLE(configuration);
        }

        /// <summary>
        /// Unlike Alert, labels go straight to the language binder with no fallback to the key, and
        /// the title and message are each optional.
        /// </summary>
        private Task AlertBLE(DialogConfiguration configuration)
        {
            var tcs = new TaskCompletionSource<bool>();
            Android.App.Application.SynchronizationContext.Post(
                ignored =>
                    {
                        int dialogTheme = Resource.Style.ThemeIPSDialog;
                        AlertDialog.Builder builder = new AlertDialog.Builder(this.CurrentActivity, dialogTheme);

                        if (configuration.Title != null)
                        {
                            builder.SetTitle(this.TextSource.GetText(configuration.Title));
                        }

                        if (configuration.Message != null)
                        {
                            builder.SetMessage(this.TextSource.GetText(configuration.Message));
                        }

                        if (configuration.YesLabel != null)
                        {
                            builder.SetPositiveButton(
                                this.TextSource.GetText(configuration.YesLabel),
                                (e, h) =>
                                    {
                                        // The positive answer opens the system Bluetooth settings
                                        // screen from the current top activity before completing
                                        // with true.
                                        var intent = new Intent();
                                        intent.SetAction(Settings.ActionBluetoothSettings);
                                        this.GetCurrentView().StartActivity(intent);
                                        tcs.SetResult(true);
                                    });
                        }

                        if (configuration.NoLabel != null)
                        {
                            builder.SetNegativeButton(
                                this.TextSource.GetText(configuration.NoLabel),
                                (e, h) =>
                                    {
                                        tcs.SetResult(false);
                                    });
                        }
                        
                        var dialog = builder.Create();
                        dialog.Show();
                    },
                null);

            return tcs.Task;
        }

        /// <summary>
        /// Throws InvalidCastException if the top activity is not a BaseView.
        /// </summary>
        private BaseView GetCurrentView()
        {
            return (BaseView)Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
        }

        /// <summary>
        /// Falls back to the key itself when the binder returns null, so an untranslated key is
        /// shown as-is instead of leaving the label empty.
        /// </summary>
        private string GetText(string textKey)
        {
            return this.TextSource.GetText(textKey) ?? textKey;
        }
    }
}
