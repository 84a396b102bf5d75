using System;
using System.Globalization;
using Talvetix.IPS.Core.Contracts.Validations;

namespace Talvetix.IPS.Core.Validations
{
	/// <summary>
	/// Checks that a text field has no 0 values (useful for setting times)
	/// </summary>
	public class TextFieldNoZeroValidationRule : ITextFieldValidationRule
	{
		public TextFieldNoZeroValidationRule ()
		{
		}

        /// <summary>
        /// Parsed with the current culture; unparsable or null text throws from double.Parse, not
        /// from this rule's check.
        /// </summary>
        public void Validate(string text, Tuple<double, double> range)
        {
			if (double.Parse (text, CultureInfo.CurrentCulture) == 0) {
				throw new Exception ();
			}
        }
	}
}
