using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Validations;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Services;
using MvvmCross.Core.ViewModels;
using System;

namespace Talvetix.IPS.Core.Validations
{
	/// <summary>
	/// Checks that a string is no longer than the configured number length
	/// </summary>
    public class TextFieldMax2DigitsValidationRule : ITextFieldValidationRule
    {
        public TextFieldMax2DigitsValidationRule()
        {
        }

        /// <summary>
        /// Range is ignored; only length is checked against NumberMaxLength, so a null text throws
        /// NullReferenceException.
        /// </summary>
        public void Validate(string text, Tuple<double,double> range)
        {
			if (text.Length > AppConfiguration.TextFieldValidation.NumberMaxLength) 
			{
				throw new Exception ();
			}
		}
    }
}
