// Part of DroidHost, the stand-in for the Android platform: the app's dialogs, which 002's
// DialogService shows as Android alert dialogs, printed on the console and answered by the next
// line (yes, no or an item number).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Localization;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Utilities;

namespace Talvetix.IPS.DroidHost
{
    /// <summary>
    /// Shows a dialog's texts through the app's resources and runs the command of the answer.
    /// </summary>
    public class ConsoleDialogService : IDialogService
    {
        private readonly ConsolePresenter _presenter;
        private readonly Action _turnBluetoothOn;

        public ConsoleDialogService(ConsolePresenter presenter, Action turnBluetoothOn)
        {
            _presenter = presenter;
            _turnBluetoothOn = turnBluetoothOn;
        }

        public IMvxLanguageBinder TextSource
        {
            get { return new MvxSharedLanguageBinder(string.Empty, "DialogService"); }
        }

        public Task ShowDialog(DialogConfiguration configuration)
        {
            var options = new List<DialogOption>();
            if (configuration.YesLabel != null)
            {
                options.Add(new DialogOption("yes", GetText(configuration.YesLabel), () => Execute(configuration.YesCommand)));
            }

            if (configuration.NoLabel != null)
            {
                options.Add(new DialogOption("no", GetText(configuration.NoLabel), () => Execute(configuration.NoCommand)));
            }

            var otherItems = configuration.OtherActions.Where(x => x.Item1 != null).ToList();
            for (var i = 0; i < otherItems.Count; i++)
            {
                var command = otherItems[i].Item2;
                options.Add(new DialogOption(i.ToString(), GetText(otherItems[i].Item1), () => Execute(command)));
            }

            // With items, Message is the title, as on Android.
            var texts = otherItems.Any()
                ? new[] { GetText(configuration.Message) }
                : new[] { GetText(configuration.Title), GetText(configuration.Message) };
            return _presenter.ShowDialog(texts, options);
        }

        /// <summary>
        /// The yes answer stands for opening the system's Bluetooth settings, which cover the screen
        /// while the user turns Bluetooth on.
        /// </summary>
        public Task ShowBLEDialog(DialogConfiguration configuration)
        {
            var options = new List<DialogOption>();
            if (configuration.YesLabel != null)
            {
                options.Add(new DialogOption("yes", TextSource.GetText(configuration.YesLabel), () =>
                {
                    _presenter.Write("[opens the Bluetooth settings and turns Bluetooth on]");
                    _presenter.PauseTop();
                    _turnBluetoothOn();
                    _presenter.ResumeTop();
                }));
            }

            if (configuration.NoLabel != null)
            {
                options.Add(new DialogOption("no", TextSource.GetText(configuration.NoLabel), () => { }));
            }

            var texts = new[] { configuration.Title, configuration.Message }.Where(t => t != null).Select(t => TextSource.GetText(t));
            return _presenter.ShowDialog(texts, options);
        }

        private static void Execute(MvvmCross.Core.ViewModels.MvxCommand command)
        {
            if (command != null)
            {
                command.Execute();
            }
        }

        /// <summary>
        /// Falls back to the key itself when no text exists.
        /// </summary>
        private string GetText(string textKey)
        {
            return textKey == null ? null : TextSource.GetText(textKey) ?? textKey;
        }
    }
}
