// Stand-in for MvvmCross 5's view-model layer (MvvmCross.Core), which no registry serves:
// property change, commands, navigation through a view dispatcher the host supplies, the
// Init-by-parameter-name convention, the application and its app start.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MvvmCross.Core.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Core.ViewModels
{
    /// <summary>
    /// Raises PropertyChanged for the properties of a view model.
    /// </summary>
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string whichProperty = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));
        }

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body as MemberExpression ?? (MemberExpression)((UnaryExpression)property.Body).Operand;
            RaisePropertyChanged(body.Member.Name);
        }

        /// <summary>
        /// An empty property name tells listeners that every property may have changed.
        /// </summary>
        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(string.Empty);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }
    }

    /// <summary>
    /// Shows and closes view models through the registered IMvxViewDispatcher.
    /// </summary>
    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null) where TViewModel : IMvxViewModel
        {
            var parameters = new Dictionary<string, object>();
            if (parameterValuesObject != null)
            {
                foreach (var property in parameterValuesObject.GetType().GetProperties())
                {
                    parameters[property.Name] = property.GetValue(parameterValuesObject);
                }
            }

            return Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(new MvxViewModelRequest(typeof(TViewModel), parameters));
        }

        protected bool Close(IMvxViewModel viewModel)
        {
            return Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(viewModel));
        }
    }

    public interface IMvxViewModel
    {
        void Start();
    }

    /// <summary>
    /// The base of every view model.
    /// </summary>
    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }
    }

    /// <summary>
    /// A view model to show and the parameter values for its Init methods, by name.
    /// </summary>
    public class MvxViewModelRequest
    {
        public MvxViewModelRequest(Type viewModelType, IDictionary<string, object> parameterValues)
        {
            ViewModelType = viewModelType;
            ParameterValues = parameterValues;
        }

        public Type ViewModelType { get; private set; }
        public IDictionary<string, object> ParameterValues { get; private set; }
    }

    public class MvxPresentationHint
    {
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose)
        {
            ViewModelToClose = viewModelToClose;
        }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    /// <summary>
    /// Creates the view model of a request through the IoC container, calls every public Init
    /// with the parameter values whose names match (a missing one gets its type's default), then
    /// Start.
    /// </summary>
    public class MvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var initMethods = request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.Name == "Init");
            foreach (var init in initMethods)
            {
                var args = init.GetParameters().Select(p => ParameterValue(p, request.ParameterValues)).ToArray();
                init.Invoke(viewModel, args);
            }

            viewModel.Start();
            return viewModel;
        }

        private static object ParameterValue(ParameterInfo parameter, IDictionary<string, object> values)
        {
            var type = parameter.ParameterType;
            object value;
            if (!values.TryGetValue(parameter.Name, out value) || value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            return type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type);
        }
    }

    public interface IMvxCommand : ICommand
    {
        void Execute();
        bool CanExecute();
    }

    /// <summary>
    /// What both commands share: they can always run, so CanExecuteChanged never fires.
    /// </summary>
    public abstract class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute()
        {
            return true;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }
    }

    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;

        public MvxCommand(Action execute)
        {
            _execute = execute;
        }

        public void Execute()
        {
            _execute();
        }

        public void Execute(object parameter)
        {
            Execute();
        }
    }

    /// <summary>
    /// A command that runs an action with a typed parameter.
    /// </summary>
    public class MvxCommand<T> : MvxCommandBase, IMvxCommand
    {
        private readonly Action<T> _execute;

        public MvxCommand(Action<T> execute)
        {
            _execute = execute;
        }

        public void Execute()
        {
            Execute(null);
        }

        public void Execute(object parameter)
        {
            _execute(parameter == null ? default(T) : (T)parameter);
        }
    }

    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public interface IMvxApplication
    {
        void Initialize();
    }

    /// <summary>
    /// The app: registers its services in Initialize and names its app start.
    /// </summary>
    public abstract class MvxApplication : IMvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().GetTypeInfo().Assembly.CreatableTypes();
        }

        /// <summary>
        /// The host resolves IMvxAppStart and calls Start once the app is initialized.
        /// </summary>
        protected void RegisterAppStart(IMvxAppStart appStart)
        {
            Mvx.RegisterSingleton<IMvxAppStart>(appStart);
        }
    }
}

namespace MvvmCross.Core.Views
{
    using MvvmCross.Core.ViewModels;

    /// <summary>
    /// Implemented by the host's presenter: shows a requested view model or applies a hint.
    /// </summary>
    public interface IMvxViewDispatcher
    {
        bool ShowViewModel(MvxViewModelRequest request);
        bool ChangePresentation(MvxPresentationHint hint);
    }
}
