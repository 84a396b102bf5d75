/*
 * Restricts what can be typed into an Android text field to a decimal number with a maximum count
 * of digits before and after the current culture's decimal separator. Android calls
 * FilterFormatted for each edit. A single typed character is checked against the text as it would
 * look after the edit, and a rejected character is dropped by returning an empty string.
 */
using Android.Text;
using Java.Lang;
using System;
using System.Linq;
using System.Globalization;

namespace Talvetix.IPS.Droid.Filters
{
	public class DecimalFilter : Java.Lang.Object, IInputFilter
	{
		private int _digitsBeforeZero;
		private int _digitsAfterZero;

		public DecimalFilter(int digitsBeforeZero, int digitsAfterZero)
		{
			_digitsBeforeZero = digitsBeforeZero;
			_digitsAfterZero = digitsAfterZero;
		}

		public ICharSequence FilterFormatted(ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
		{
			var currentText = dest.ToString();
			var replacementString = source.ToString();

			// end is 1 for one typed character; deletions, with end 0, and longer pasted text are
			// accepted without checks.
			if (end == 1)
			{
				// The selected range dstart to dend is removed first, so replacing a selection is
				// judged on the text that remains.
				if (ValidateDecimalNumberTextField(currentText.Remove(dstart, dend - dstart), replacementString, dstart, _digitsBeforeZero, _digitsAfterZero))
				{
					return new Java.Lang.String(source.ToString());
				}
				return new Java.Lang.String(string.Empty);
			}
			else
			{
				return new Java.Lang.String(source.ToString());
			}
		}

		private bool ValidateDecimalNumberTextField(string currentText, string replacementString, int position, int beforeDecimal, int afterDecimal)
		{
			var validNumberSet = "0123456789" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

			if (!validNumberSet.Contains(replacementString))
			{
				return false;
			}
			else
			{
				if (currentText.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) && replacementString.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
				{
					return false;
				}
				// A lone "0" accepts only the separator, so typing "5" into "0" is refused rather
				// than giving "05" or "50".
				if (currentText == "0" && (!replacementString.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)) && (!replacementString.Equals("")))
				{
					return false;
				}
				else
				{
					// The new character is checked where it goes, in place of any selected text.
					var text = currentText.Insert(position, replacementString);
					if (!(text.Equals("0"))
					 && !(text.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
					 && !(text.Equals("0" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)))
					{
						try
						{
							int beforeStringIndex = text.IndexOf(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
							if (beforeStringIndex != -1)
							{
								var beforeChar = text.Substring(0, beforeStringIndex);
								var afterChar = text.Substring(beforeStringIndex + 1);

								// With limits of 3 and 2, "123.45" passes while "1234.5" and
								// "12.345" are refused.
								if (beforeChar.Length > beforeDecimal || afterChar.Length > afterDecimal)
								{
									return false;
								}
							}
							else
							{
								// Without a separator the whole text counts as digits before it,
								// so with a limit of 3 "1234" is refused.
								if (text.Length > beforeDecimal)
								{
									return false;
								}
							}

						}
						catch (System.Exception ex)
						{
							return false;
						}
					}
				}
			}
			return true;
		}
	}
}
