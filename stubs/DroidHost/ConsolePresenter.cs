// Part of DroidHost, the stand-in for the Android platform: the console stands in for the
// app's screens. It shows the top view model, reads one line at a time and acts on it, prints
// dialogs, busy messages (the HUD) and errors (LastError).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Messages;
using Talvetix.IPS.Core.Utilities;
using Talvetix.IPS.Core.ViewModels;

namespace Talvetix.IPS.DroidHost
{
    /// <summary>
    /// Holds the stack of shown view models and runs the console: `Command [arg]`,
    /// `Property = value`, `back`, `cancel` and `quit`; `List[2]` as an argument or value is item
    /// 2 of the top view model's collection property List.
    /// </summary>
    public class ConsolePresenter : IMvxViewDispatcher
    {
        private const int QuietMilliseconds = 400;
        private const int LongestWaitMilliseconds = 3000;

        private readonly object _lock = new object();
        private readonly List<Screen> _screens = new List<Screen>();
        private readonly Queue<string> _lines = new Queue<string>();
        private readonly MvxViewModelLoader _loader = new MvxViewModelLoader();
        private readonly HUDMessageQueue _hudQueue = new HUDMessageQueue();
        private readonly TrackingContext _context;
        private readonly TextReader _input;
        private readonly TextWriter _output;
        private DateTime _lastActivity = DateTime.UtcNow;
        private bool _inputEnded;
        private bool _busy;
        private Dialog _dialog;
        private MvxSubscriptionToken _hudToken;

        public ConsolePresenter(TextReader input, TextWriter output)
        {
            _input = input;
            _output = output;
            _hudQueue.HUDChangeEvent += OnHudChange;
            _context = new TrackingContext(this);
        }

        /// <summary>
        /// The context the app runs on, as the Android UI thread: it counts the app's running
        /// async void work (a view model's Start, a command) so the console knows when it ended.
        /// </summary>
        public SynchronizationContext Context
        {
            get { return _context; }
        }

        #region IMvxViewDispatcher

        /// <summary>
        /// As on Android, the new screen is on top before its view model starts, so a screen its
        /// Start shows lands above it.
        /// </summary>
        public bool ShowViewModel(MvxViewModelRequest request)
        {
            var screen = new Screen();
            PauseTop();
            lock (_lock)
            {
                _screens.Add(screen);
                Write("[show] " + request.ViewModelType.Name);
            }

            Touch();
            try
            {
                screen.ViewModel = _loader.LoadViewModel(request);
                ((INotifyPropertyChanged)screen.ViewModel).PropertyChanged += OnPropertyChanged;
            }
            finally
            {
                lock (_lock)
                {
                    if (screen.Closed || screen.ViewModel == null)
                    {
                        _screens.Remove(screen);
                    }
                }
            }

            ResumeTop();
            Touch();
            return true;
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            var close = hint as MvxClosePresentationHint;
            if (close == null)
            {
                return false;
            }

            Screen screen;
            bool wasTop;
            lock (_lock)
            {
                screen = _screens.LastOrDefault(s => s.ViewModel == close.ViewModelToClose)
                         ?? _screens.LastOrDefault(s => s.ViewModel == null);
                wasTop = screen != null && screen == TopScreen;
            }

            if (screen == null)
            {
                Touch();
                return true;
            }

            if (wasTop)
            {
                PauseTop();
            }

            lock (_lock)
            {
                Write("[close] " + close.ViewModelToClose.GetType().Name);
                screen.Closed = true;
                if (screen.ViewModel != null)
                {
                    _screens.Remove(screen);
                }
            }

            // BeaconIIDetailView.OnDestroy.
            _context.Run(() =>
            {
                if (screen.ViewModel is BeaconIIDetailViewModel detail)
                {
                    detail.IsAutoRefreshOn = false;
                }
            });

            if (wasTop)
            {
                ResumeTop();
            }

            Touch();
            return true;
        }

        #endregion

        /// <summary>
        /// The view model on top of the stack.
        /// </summary>
        public IMvxViewModel Top
        {
            get
            {
                lock (_lock)
                {
                    var top = TopScreen;
                    return top == null ? null : top.ViewModel;
                }
            }
        }

        private Screen TopScreen
        {
            get { return _screens.LastOrDefault(s => s.ViewModel != null && !s.Closed); }
        }

        #region Lifecycle

        /// <summary>
        /// The top screen is covered (by a new screen, the Bluetooth settings or a share): what
        /// 002's BaseView.OnPause and BeaconIIDetailView.OnPause do.
        /// </summary>
        public void PauseTop()
        {
            Screen screen;
            lock (_lock)
            {
                screen = TopScreen;
            }

            if (screen == null || screen.Paused)
            {
                return;
            }

            screen.Paused = true;
            _context.Run(() =>
            {
                if (BaseViewModel.LongRunningTask.HasActivity)
                {
                    BaseViewModel.LongRunningTask.CancelActivity();
                }

                if (screen.ViewModel is BeaconIIDetailViewModel detail)
                {
                    screen.RefreshWanted = detail.IsRefreshing;
                    if (detail.IsRefreshing)
                    {
                        detail.RefreshCommand.Execute();
                    }
                }
            });
        }

        /// <summary>
        /// The top screen shows for the first time or again: what 002's
        /// BeaconIIDetailView.OnResume does.
        /// </summary>
        public void ResumeTop()
        {
            Screen screen;
            lock (_lock)
            {
                screen = TopScreen;
            }

            if (screen == null || !screen.Paused)
            {
                return;
            }

            screen.Paused = false;
            _context.Run(() =>
            {
                if (screen.ViewModel is BeaconIIDetailViewModel detail && !detail.IsRefreshing && screen.RefreshWanted)
                {
                    detail.RefreshCommand.Execute();
                }
            });
        }

        #endregion

        /// <summary>
        /// Prints a dialog and returns the task that completes when the next line answers it.
        /// </summary>
        public Task ShowDialog(IEnumerable<string> texts, IList<DialogOption> options)
        {
            var dialog = new Dialog(options);
            lock (_lock)
            {
                Write("-- dialog --");
                foreach (var text in texts.Where(t => !string.IsNullOrEmpty(t)))
                {
                    Write("  " + text);
                }

                foreach (var option in options)
                {
                    Write("  [" + option.Answer + "] " + option.Label);
                }

                _dialog = dialog;
            }

            Touch();
            return dialog.Answered.Task;
        }

        /// <summary>
        /// Prints one line between the screens, e.g. what a share would send.
        /// </summary>
        public void Write(string line)
        {
            lock (_lock)
            {
                _output.WriteLine(line);
                _output.Flush();
            }
        }

        /// <summary>
        /// Shows the busy messages that view models publish, as each Android screen does.
        /// </summary>
        public void ShowHudMessagesOf(IMvxMessenger messenger)
        {
            _hudToken = messenger.Subscribe<HUDMessage>(message => _hudQueue.Enqueue(message), MvxReference.Strong);
        }

        /// <summary>
        /// Reads and acts on lines until the input ends or `quit`.
        /// </summary>
        public void Run()
        {
            new Thread(ReadInput) { IsBackground = true }.Start();

            WaitUntilSettled();
            PrintTop();

            string line;
            while ((line = NextLine()) != null)
            {
                Write("> " + line);
                if (line.Trim() == "quit")
                {
                    break;
                }

                try
                {
                    Handle(line.Trim());
                }
                catch (Exception ex)
                {
                    Write("[exception] " + (ex.InnerException ?? ex).Message);
                }

                WaitUntilSettled();
                if (_dialog == null)
                {
                    PrintTop();
                }
            }
        }

        #region Lines

        private void ReadInput()
        {
            string line;
            while ((line = _input.ReadLine()) != null)
            {
                lock (_lock)
                {
                    _lines.Enqueue(line);
                    Monitor.PulseAll(_lock);
                }
            }

            lock (_lock)
            {
                _inputEnded = true;
                Monitor.PulseAll(_lock);
            }
        }

        private string NextLine()
        {
            lock (_lock)
            {
                while (_lines.Count == 0 && !_inputEnded)
                {
                    Monitor.Wait(_lock);
                }

                return _lines.Count > 0 ? _lines.Dequeue() : null;
            }
        }

        /// <summary>
        /// Waits until a dialog asks for an answer, or nothing has happened for a moment and no
        /// operation is busy or running. Work that goes on by itself, such as the device list's
        /// repeated scan, is not waited for longer than a few seconds. A `cancel` typed while
        /// busy cancels the running operation, as the busy indicator's Cancel button does.
        /// </summary>
        private void WaitUntilSettled()
        {
            var started = DateTime.UtcNow;
            while (true)
            {
                Thread.Sleep(50);
                lock (_lock)
                {
                    if (_dialog != null)
                    {
                        return;
                    }

                    var running = _context.Running && (DateTime.UtcNow - started).TotalMilliseconds < LongestWaitMilliseconds;
                    if (_busy || running)
                    {
                        if (_lines.Count > 0 && _lines.Peek().Trim() == "cancel")
                        {
                            Write("> " + _lines.Dequeue());
                            BaseViewModel.LongRunningTask.CancelActivity();
                        }

                        continue;
                    }

                    if ((DateTime.UtcNow - _lastActivity).TotalMilliseconds > QuietMilliseconds)
                    {
                        return;
                    }
                }
            }
        }

        private void Handle(string line)
        {
            Dialog dialog;
            lock (_lock)
            {
                dialog = _dialog;
            }

            if (dialog != null)
            {
                Answer(dialog, line);
                return;
            }

            var top = Top;
            if (line == "back")
            {
                ChangePresentation(new MvxClosePresentationHint(top));
            }
            else if (line == "cancel")
            {
                BaseViewModel.LongRunningTask.CancelActivity();
            }
            else if (line.Contains("="))
            {
                var name = line.Substring(0, line.IndexOf('=')).Trim();
                var property = top.GetType().GetProperty(name);
                if (property == null || !property.CanWrite)
                {
                    Write("? no property " + name);
                    return;
                }

                property.SetValue(top, Value(top, line.Substring(line.IndexOf('=') + 1).Trim(), property.PropertyType));
            }
            else
            {
                var parts = line.Split(new[] { ' ' }, 2);
                var property = top.GetType().GetProperty(parts[0]);
                var command = property == null ? null : property.GetValue(top) as ICommand;
                if (command == null)
                {
                    Write("? no command " + parts[0]);
                    return;
                }

                var parameterType = command.GetType().IsGenericType ? command.GetType().GetGenericArguments()[0] : typeof(string);
                command.Execute(parts.Length > 1 ? Value(top, parts[1].Trim(), parameterType) : null);
            }
        }

        private void Answer(Dialog dialog, string line)
        {
            var option = dialog.Options.FirstOrDefault(o => o.Answer == line);
            if (option == null)
            {
                Write("? answer " + string.Join(", ", dialog.Options.Select(o => o.Answer)));
                return;
            }

            lock (_lock)
            {
                _dialog = null;
            }

            Touch();
            option.Choose();
            dialog.Answered.TrySetResult(true);
        }

        /// <summary>
        /// `List[2]` is item 2 of the collection property List; `null` is null; anything else is
        /// converted to the wanted type.
        /// </summary>
        private static object Value(object viewModel, string text, Type type)
        {
            var open = text.IndexOf('[');
            if (open > 0 && text.EndsWith("]"))
            {
                var list = viewModel.GetType().GetProperty(text.Substring(0, open));
                if (list != null && list.GetValue(viewModel) is IList items)
                {
                    return items[int.Parse(text.Substring(open + 1, text.Length - open - 2), CultureInfo.InvariantCulture)];
                }
            }

            type = Nullable.GetUnderlyingType(type) ?? type;
            if (text == "null")
            {
                return null;
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text, true);
            }

            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture);
            }

            if (type == typeof(object))
            {
                return text;
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        #endregion

        #region Printing

        private void PrintTop()
        {
            var top = Top;
            if (top == null)
            {
                Write("== (no screen) ==");
                return;
            }

            var type = top.GetType();
            var title = Text(type.Name + ".Title");
            var lines = new List<string> { "== " + type.Name + (title == null ? "" : ": " + title) + " ==" };
            var commands = new List<string>();

            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(Shown).OrderBy(p => p.Name))
            {
                if (typeof(ICommand).IsAssignableFrom(property.PropertyType))
                {
                    commands.Add(property.Name);
                    continue;
                }

                object value;
                try
                {
                    value = property.GetValue(top);
                }
                catch (Exception)
                {
                    continue;
                }

                if (value is IEnumerable items && !(value is string))
                {
                    var list = items.Cast<object>().ToList();
                    lines.Add("  " + property.Name + " (" + list.Count + "):");
                    for (var i = 0; i < list.Count; i++)
                    {
                        lines.Add("    [" + i + "] " + ItemText(list[i]));
                    }
                }
                else
                {
                    lines.Add("  " + property.Name + " = " + ItemText(value));
                }
            }

            lines.Add("  Commands: " + string.Join(", ", commands));
            Write(string.Join(Environment.NewLine, lines));
        }

        private static bool Shown(PropertyInfo property)
        {
            return property.GetIndexParameters().Length == 0
                   && property.DeclaringType.Assembly != typeof(MvxViewModel).Assembly
                   && property.PropertyType != typeof(IMvxLanguageBinder)
                   && property.PropertyType != typeof(BLEInfo);
        }

        /// <summary>
        /// A value's own text, or for a plain object its simple properties.
        /// </summary>
        private static string ItemText(object item)
        {
            if (item == null)
            {
                return "null";
            }

            var type = item.GetType();
            if (type.IsPrimitive || type.IsEnum || item is string || item is DateTime || item is decimal
                || type.GetMethod("ToString", Type.EmptyTypes).DeclaringType != typeof(object))
            {
                return Convert.ToString(item, CultureInfo.InvariantCulture);
            }

            var parts = new List<string>();
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
            {
                var propertyType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (!(propertyType.IsPrimitive || propertyType.IsEnum || propertyType == typeof(string) || propertyType == typeof(DateTime)))
                {
                    continue;
                }

                try
                {
                    var value = property.GetValue(item);
                    if (value != null && !(value is string text && text.Length == 0))
                    {
                        parts.Add(property.Name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture));
                    }
                }
                catch (Exception)
                {
                }
            }

            return "{ " + string.Join(", ", parts) + " }";
        }

        private static string Text(string key)
        {
            return Mvx.Resolve<IMvxTextProvider>().GetText("", "", key);
        }

        #endregion

        #region Events

        /// <summary>
        /// Something happened (a screen, a property, the radio's traffic): the console waits for
        /// quiet again before it takes the next line.
        /// </summary>
        public void Touch()
        {
            lock (_lock)
            {
                _lastActivity = DateTime.UtcNow;
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Touch();
            if (args.PropertyName == nameof(BaseViewModel.LastError))
            {
                // As with 002's BindLastError, a screen that is not showing (before its first
                // showing, covered or closed) has no HUD to show the error on.
                var result = ((BaseViewModel)sender).LastError;
                Screen screen;
                lock (_lock)
                {
                    screen = _screens.FirstOrDefault(s => s.ViewModel == sender);
                }

                if (result != ResultEnum.None && screen != null && !screen.Paused)
                {
                    Write("[error] " + result.ToMessage());
                }
            }
        }

        private void OnHudChange(object sender, HUDEventArgs args)
        {
            lock (_lock)
            {
                _busy = args.IsLoading;
                _lastActivity = DateTime.UtcNow;
                if (args.IsLoading)
                {
                    Write("[busy] " + (Text(args.Message ?? "Common.Loading") ?? args.Message) + (args.IsPercentage ? " " + args.Percentage + "%" : ""));
                }
                else
                {
                    Write("[busy done]");
                }
            }
        }

        #endregion

        private class TrackingContext : SynchronizationContext
        {
            private readonly ConsolePresenter _presenter;
            private int _operations;

            public TrackingContext(ConsolePresenter presenter)
            {
                _presenter = presenter;
            }

            public bool Running
            {
                get { return Volatile.Read(ref _operations) > 0; }
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref _operations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref _operations);
                _presenter.Touch();
            }

            public override void Post(SendOrPostCallback callback, object state)
            {
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        callback(state);
                    }
                    finally
                    {
                        SetSynchronizationContext(null);
                    }
                });
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            /// <summary>
            /// Runs the action on this context, as Android runs a screen's lifecycle on the UI
            /// thread.
            /// </summary>
            public void Run(Action action)
            {
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    action();
                }
                finally
                {
                    SetSynchronizationContext(previous);
                }
            }
        }

        private class Screen
        {
            public IMvxViewModel ViewModel;
            public bool Closed;

            /// <summary>
            /// BeaconIIDetailView's isRefreshWantedByUser: true until a pause finds no refresh
            /// running.
            /// </summary>
            public bool RefreshWanted = true;

            /// <summary>
            /// Not resumed yet, or covered since.
            /// </summary>
            public bool Paused = true;
        }

        private class Dialog
        {
            public Dialog(IList<DialogOption> options)
            {
                Options = options;
                Answered = new TaskCompletionSource<bool>();
            }

            public IList<DialogOption> Options { get; private set; }
            public TaskCompletionSource<bool> Answered { get; private set; }
        }
    }

    /// <summary>
    /// One answer of a console dialog: what to type, its label and what it does.
    /// </summary>
    public class DialogOption
    {
        public DialogOption(string answer, string label, Action choose)
        {
            Answer = answer;
            Label = label;
            Choose = choose;
        }

        public string Answer { get; private set; }
        public string Label { get; private set; }
        public Action Choose { get; private set; }
    }
}
