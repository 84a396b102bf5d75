/*
 * Turns time spans and day counts into short localized strings, and supplies numeric format
 * strings that depend on the user's unit setting. The constructor loads the unit labels once
 * through Localize into static fields. Each public formatter picks the largest unit a span reaches
 * and hands off to a private helper. That helper prints whole units of that size plus the
 * remainder in the next smaller unit. Labels are appended directly after the number, with a space
 * only between the two parts.
 */
using System;
using Talvetix.IPS.Core.Contracts.Services;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.Services
{
	/// <summary>
	/// Format Service.
	/// </summary>
	public class FormatService : IFormatService
	{
		private ISettingsService _settingsService;
		private IMvxTextProvider _textProvider;

		public static double SECOND = 1;
		public static double MINUTE = SECOND * 60;
		public static double HOUR = MINUTE * 60;
		public static double DAY = HOUR * 24;
		public static double WEEK = 7 * DAY;
		/// <summary>
		/// MONTH is four weeks, or 28 days, so twelve MONTHs are 336 days and fall short of YEAR,
		/// which is 365 days; FormatYear depends on this gap.
		/// </summary>
		public static double MONTH = 4 * WEEK;
		public static double YEAR = 365 * DAY;

		/// <summary>
		/// These labels are static and shared by every instance, and each newly constructed
		/// FormatService overwrites them with the text provider's current values.
		/// </summary>
		private static string _day;
		private static string _week;
		private static string _hour;
		private static string _month;
		private static string _monthShort;
		private static string _year;
		private static string _minute;

		public FormatService(ISettingsService settingsService, IMvxTextProvider textProvider)
		{
			_settingsService = settingsService;
			_textProvider = textProvider;

			Localize();
		}

		/// <summary>
		/// Checks thresholds from the largest down, and anything of 28 days or more collapses to a
		/// fixed label. Example: 5400 seconds reaches HOUR but not DAY, so FormatHour yields "1"
		/// plus the hour label, then a space, then "30" plus the minute label.
		/// </summary>
		public string FormatTimeSpan(TimeSpan delta)
		{
			// Month
			if (delta.TotalSeconds >= MONTH)
			{
				return string.Format("> 1{0}", _month);
			}

			// Week
			if (delta.TotalSeconds >= WEEK)
			{
				return FormatWeek(delta.TotalSeconds);
			} 

			// Day
			if (delta.TotalSeconds >= DAY)
			{
				return FormatDay(delta.TotalSeconds);
			} 

			// Hour
			if (delta.TotalSeconds >= HOUR)
			{
				return FormatHour(delta.TotalSeconds);
			}

			// Minute
			if (delta.TotalSeconds >= MINUTE)
			{
				return FormatMinutes(delta.TotalSeconds);
			}

			// less than a Minute
			return string.Format("< 1{0}", _minute);
		}

		public string FormatRuntime(TimeSpan delta)
		{
			// Always counts in hours, so three days shows as 72 hours with no day part.
			return FormatHour(delta.TotalSeconds);
		}

		public string FormatRuntimeDay(int days)
		{
			// This starting value is always replaced, because the four branches below cover every
			// combination of zero and non-zero years and remainder. Example: 400 days gives 1 year
			// and 35 days, printed as "1" plus the year label, a space, then "35" plus the day
			// label.
			string result = "0 " + _day;

			int partialYear = days % 365;
			int numberOfYears = days / 365;

			if (numberOfYears == 0 && partialYear == 0)
			{
				result = "0" + _day;
			}
			else if (numberOfYears == 0 && partialYear != 0)
			{
				result = string.Format("{0}{1}", partialYear, _day);
			}
			else if (numberOfYears != 0 && partialYear == 0)
			{
				result = string.Format("{0}{1}", numberOfYears, _year);
			}
			else if (numberOfYears != 0 && partialYear != 0)
			{
				result = string.Format("{0}{1} {2}{3}", numberOfYears, _year, partialYear, _day);
			}

			return result;
		}

		/// <summary>
		/// Spans under one day return lowLabel unchanged. Between 28 days and one year, the week
		/// part is shown only up to six months: 200 days is about 7.1 MONTHs, so only "7" and the
		/// short month label are returned.
		/// </summary>
		public string FormatReadingDays(TimeSpan delta, string lowLabel, string highLabel)
		{
			// Year
			if (delta.TotalSeconds >= YEAR)
			{
				return FormatYear(delta.TotalSeconds);
			}

			// Month
			if (delta.TotalSeconds >= MONTH)
			{
				return FormatMonth(delta.TotalSeconds, (delta.TotalSeconds / MONTH) <= 6);
			}

			// Week
			if (delta.TotalSeconds >= WEEK)
			{
				return FormatWeek(delta.TotalSeconds);
			} 

			// Day
			if (delta.TotalSeconds >= DAY)
			{
				return FormatDay(delta.TotalSeconds);
			} 

			return lowLabel;
		}

		/// <summary>
		/// Gets the pressure format based on setting.
		/// </summary>
		/// <value>The pressure format.</value>
		public string PressureFormat 
		{
			get
			{
				return IsUSUnits ? "{0:0}" : "{0:0.0}";
			}
		}

		/// <summary>
		/// Gets the temperature format.
		/// </summary>
		/// <value>The temperature format.</value>
		public string TemperatureFormat
		{
			get
			{
				return "{0:0}";
			}
		}

		/// <summary>
		/// Gets the vibration format based on setting.
		/// </summary>
		/// <value>The vibration format.</value>
		public string VibrationFormat
		{
			get
			{
				return IsUSUnits ? "{0:0.000}" : "{0:0.0}";
			}
		}

		public string AccelerationFormat
		{
			get
			{
				return "{0:0}";
			}
		}

		/// <summary>
		/// Gets the pressure format based on setting without a units of measure.
		/// </summary>
		/// <value>The pressure format.</value>
		public string PressureGraphFormat 
		{
			get
			{
				return IsUSUnits ? "F0" : "F3";
			}
		}

		/// <summary>
		/// Gets the temperature format without a units of measure.
		/// </summary>
		/// <value>The temperature format.</value>
		public string TemperatureGraphFormat 
		{
			get
			{
				return "F0";
			}
		}

		/// <summary>
		/// Gets the vibration format based on setting without a units of measure.
		/// </summary>
		/// <value>The vibration format.</value>
		public string VibrationGraphFormat
		{
			get
			{
				return IsUSUnits ? "F3" : "F1";
			}
		}

		/// <summary>
		/// Read from settings on every access, so the format properties follow a unit change at
		/// once.
		/// </summary>
		private bool IsUSUnits
		{
			get { return _settingsService.UnitsOfMeasure.Equals(UnitsOfMeasureEnum.US); }
		}

		private bool IsMetricUnits
		{
			get { return !IsUSUnits; }
		}

		/// <summary>
		/// Months are counted in 28-day units, so a remainder of 336 to 364 days reaches 12 and is
		/// rolled into the next year. Example: 700 days leaves 335 days, or 11.96 months, giving 1
		/// year 11 months. 720 days leaves 355 days, or 12.7 months, which becomes 2 years with no
		/// month part.
		/// </summary>
		private string FormatYear(double totalSeconds, bool showMonths = true)
		{
			double years = Math.Floor(totalSeconds / YEAR);
			double months = (totalSeconds - (YEAR) * years) / MONTH;

			// if we are at 12.0 months then add a year
			if (months >= 12)
			{
				years++;
				months = 0;
			}

			string yearString = ((int)years) + _year;

			// The test is on the unrounded value, so any leftover above zero is printed, even one
			// below a whole month that the int cast turns into 0.
			if (showMonths && months > 0)
			{
				yearString = string.Format("{0} {1}{2}", yearString, (int)months, _monthShort);
			}

			return yearString;
		}

		private string FormatMonth(double totalSeconds, bool showWeeks = true)
		{
			double months = Math.Floor(totalSeconds / MONTH);
			double weeks = (totalSeconds - (MONTH) * months) / WEEK;

			string monthString = ((int)months) + _monthShort;

			if (showWeeks && weeks > 0)
			{
				monthString = string.Format("{0} {1}{2}", monthString, (int)weeks, _week);
			}

			return monthString;
		}

		private string FormatWeek(double totalSeconds, bool showDays = true)
		{
			double weeks = Math.Floor(totalSeconds / WEEK);
			double days = (totalSeconds - (WEEK) * weeks) / DAY;

			string weekString = ((int)weeks) + _week;

			if (showDays && days > 0)
			{
				weekString = string.Format("{0} {1}{2}", weekString, (int)days, _day);
			}

			return weekString;
		}

		private string FormatDay(double totalSeconds, bool showHours = true)
		{
			double days = Math.Floor(totalSeconds / DAY);
			double hours = (totalSeconds - (DAY) * days) / HOUR;

			string dayString = ((int)days) + _day;

			if (showHours && hours > 0)
			{
				dayString = string.Format("{0} {1}{2}", dayString, (int)hours, _hour);
			}

			return dayString;
		}

		/// <summary>
		/// Example: 3630 seconds gives 1 hour and 0.5 minutes; since 0.5 is above zero the minute
		/// part is printed, and the int cast shows it as 0.
		/// </summary>
		private string FormatHour(double totalSeconds, bool showMinutes = true)
		{
			double hours = Math.Floor(totalSeconds / HOUR);
			double minutes = (totalSeconds - (HOUR) * hours) / MINUTE;

			string hourString = ((int)hours) + _hour;

			if (showMinutes && minutes > 0)
			{
				hourString = string.Format("{0} {1}{2}", hourString, (int)minutes, _minute);
			}

			return hourString;
		}

		private string FormatMinutes(double totalSeconds)
		{
			// Truncates toward zero, so 119 seconds shows as 1 minute.
			double minutes = ((int)(totalSeconds / MINUTE));
			return string.Format("{0}{1}", minutes, _minute);
		}

		private void Localize()
		{
			// Each label is looked up by its key alone, with empty namespace and type keys.
			_day = _textProvider.GetText("", "", "Common.Date.Day");
			_week = _textProvider.GetText("", "", "Common.Date.Week");
			_hour = _textProvider.GetText("", "", "Common.Date.Hour");
			_month = _textProvider.GetText("", "", "Common.Date.Month");
			_monthShort = _textProvider.GetText("", "", "Common.Date.Month.Short");
			_year = _textProvider.GetText("", "", "Common.Date.Year");
			_minute = _textProvider.GetText("", "", "Common.Date.Minute");
		}
	}

}
