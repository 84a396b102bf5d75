/*
 * Declares validation of field text, chosen by an enum field type, against a range given as two
 * doubles.
 */
using System;

namespace Talvetix.IPS.Core.Contracts.Services
{
	public interface ITextFieldValidationService
	{
		void Validate(string text, TextFieldEnum textFieldType, Tuple<double, double> range);
	}
}
