/*
 * Rejects text with more digits after the current culture's decimal separator than
 * AppConfiguration allows, by throwing a plain Exception.
 */
using System;
using System.Globalization;
using Talvetix.IPS.Core.Contracts.Validations;

namespace Talvetix.IPS.Core.Validations
{
	public class TextFieldMax2DecimalsValidationRule : ITextFieldValidationRule
	{
		public TextFieldMax2DecimalsValidationRule ()
		{			
		}		

		#region ITextFieldValidationRule implementation
		public void Validate (string text, Tuple<double,double> range)
		{		
			// decimal separator based on culture info			
			int decimalPosition = text.IndexOf (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); 
			// more then the allowed decimals?
			if (decimalPosition != -1 && 
				(text.Length - 1 - decimalPosition) > AppConfiguration.TextFieldValidation.DecimalPlacesMaxLength) {				
				// Example with a "." separator: "12.345" has the separator at index 2, so 6 - 1 -
				// 2 = 3 digits follow, which fails a limit of 2. Only the first separator is
				// located.
				throw new Exception ();
			}
		}
		#endregion
	}
}
