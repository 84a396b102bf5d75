using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.ViewModels;
using Talvetix.IPS.Droid.Views;

namespace Talvetix.IPS.Droid.Extensions
{
    public static class ViewModelExtensions
    {
        /// <summary>
        /// Binds a property of type ResultEnum in a viewModel to the HUD mechanism of a BaseView.
        /// </summary>
        /// <param name="viewModel">The ViewModel to watch.</param>
        /// <param name="baseView">The BaseView to show the HUD.</param>
        /// <param name="property">The property of the ViewModel to watch for.</param>
        /// <typeparam name="TViewModel">A child of BaseViewModel. Use MvvmCross.Core.ViewModels.MvxViewModel to generalize.</typeparam>
        public static void BindLastError<TViewModel>(this TViewModel viewModel, BaseView baseView, Expression<Func<TViewModel, ResultEnum>> property) where TViewModel : BaseViewModel
        {

            // The expression must be a direct property access such as vm => vm.LastError. Anything
            // else returns without binding.
            var memberExpr = property.Body as MemberExpression;
            if (memberExpr == null) return;

            var propertyInfo = memberExpr.Member as PropertyInfo;
            if (propertyInfo == null) return;

            // Each call adds another handler. Binding the same property twice shows every error
            // twice.
            viewModel.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                if (args.PropertyName == propertyInfo.Name)
                {
                    // Read through reflection when the event fires, so the current value is shown,
                    // not the one at bind time.
                    var result = (ResultEnum)propertyInfo.GetValue(viewModel);
                    if (result != ResultEnum.OK && baseView.MyHUDManager != null)
                    {
                        // OK and TechnicalProblem show no message, and nothing is shown while the
                        // HUD manager is null.
                        if (result.Equals(ResultEnum.TechnicalProblem))
                        {
                            return;
                        }

                        baseView.MyHUDManager.ShowMessage(result.ToMessage());
                    }
                }
            };
        }
    }
}
