/*
 * Throws when the text, parsed as a number in the current culture, is below zero; text that does
 * not parse makes double.Parse throw first.
 */
using Talvetix.IPS.Core.Contracts.Validations;
using System;
using System.Globalization;

namespace Talvetix.IPS.Core.Validations
{
    public class TextFieldNoNegativeValidationRule : ITextFieldValidationRule
    {
        public TextFieldNoNegativeValidationRule()
        {
        }

        public void Validate(string text, Tuple<double, double> range)
        {
            // "-0" parses to negative zero, which is not below 0, so it passes.
            if (double.Parse(text, CultureInfo.CurrentCulture) < 0)
            {
                throw new Exception();
            }
        }
    }
}
