/*
 * Checks the digit counts of a numeric text field against the limits in
 * AppConfiguration.TextFieldValidation, throwing a bare Exception when a limit is exceeded.
 */
using System;
using System.Globalization;
using Talvetix.IPS.Core.Contracts.Validations;

namespace Talvetix.IPS.Core.Validations
{
    public class TextFieldMax2DigitsWDecimalsValidationRule : ITextFieldValidationRule
    {
        public void Validate(string text, Tuple<double, double> range)
        {
            // The separator comes from the current culture and is matched ordinally, so under a
            // '.' culture "12,5" counts as one 4-character number. With '.', "12.345" gives index
            // 2, so 2 characters before and 6-1-2=3 after; a sign also counts.
            var index = text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator, StringComparison.Ordinal);
            if (index == -1)
            {
                if (text.Length > AppConfiguration.TextFieldValidation.NumberMaxLength)
                {
                    throw new Exception();
                }
            }
            // With a separator, the digits before it and the digits after it are limited apart.
            else if (index > AppConfiguration.TextFieldValidation.NumberMaxLength
                || text.Length - 1 - index > AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength)
            {
                throw new Exception();
            }
        }
    }
}
