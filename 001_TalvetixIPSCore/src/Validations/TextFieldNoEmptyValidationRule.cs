/*
 * Signals missing input by throwing a plain Exception when the text is null or has no characters.
 */
using Talvetix.IPS.Core.Contracts.Services;
using Talvetix.IPS.Core.Contracts.Validations;
using Talvetix.IPS.Core.Extensions;
using Talvetix.IPS.Core.Services;
using MvvmCross.Core.ViewModels;
using System;

namespace Talvetix.IPS.Core.Validations
{
	/// <summary>
	/// Checks if a string is set or not
	/// </summary>
    public class TextFieldNoEmptyValidationRule : ITextFieldValidationRule
    {
        public TextFieldNoEmptyValidationRule()
        {
        }

        public void Validate(string text, Tuple<double, double> range)
        {
			// Text of only spaces has a nonzero length and passes.
			if (text == null || text.Length == 0 || text == string.Empty) {
				throw new Exception ();
			}
        }
    }
}
