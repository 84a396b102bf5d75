/*
 * Declares a single validation rule applied to text with a range given as two doubles.
 */
using System;

namespace Talvetix.IPS.Core.Contracts.Validations
{
	public interface ITextFieldValidationRule
	{
		void Validate(string text, Tuple<double, double> range);
	}
}
