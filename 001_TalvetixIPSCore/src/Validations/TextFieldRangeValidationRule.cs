/*
 * Parses the text as a double in the current culture and throws a bare Exception when it falls
 * outside the range. Both bounds are inclusive: with (0, 100), 100 passes and 100.5 fails.
 */
using System;
using System.Globalization;
using Talvetix.IPS.Core.Contracts.Validations;

namespace Talvetix.IPS.Core.Validations
{
    public class TextFieldRangeValidationRule : ITextFieldValidationRule
    {
        public void Validate(string text, Tuple<double, double> range)
        {
            // Unparsable text throws FormatException here, before either bound is checked.
            var number = double.Parse(text, CultureInfo.CurrentCulture);
            if (number < range.Item1)
            {
                throw new Exception();
            }

            if (number > range.Item2)
            {
                throw new Exception();
            }
        }
    }
}
