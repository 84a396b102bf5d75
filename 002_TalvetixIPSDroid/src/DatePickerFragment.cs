/*
 * Shows a date picker dialog preset to a given date and hands the chosen date to a callback
 * supplied through NewInstance. DatePickerDialog reports the pick back through OnDateSet on this
 * fragment, which turns the picker's values into a DateTime.
 */
using System;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;

using Android.Support.V4;
using Android.Support.V4.App;
using Android.Support.V4.View;

public class DatePickerFragment : Android.Support.V4.App.DialogFragment, DatePickerDialog.IOnDateSetListener
{
	public static DatePickerFragment NewInstance (DateTime when, Action<DateTime> onDateSelected)
	{
		var f = new DatePickerFragment();
		f._dateSelectedHandler = onDateSelected;
		f._when = when;
		return f;
	}

	/// <summary>
	/// The no-op default lets OnDateSet call the handler even when no callback was supplied.
	/// </summary>
	private Action<DateTime> _dateSelectedHandler = delegate {};
	private DateTime _when = DateTime.Now;

	public override Dialog OnCreateDialog (Bundle savedInstanceState)
	{
		// Use the given date as the default date in the picker
		return new DatePickerDialog (Activity, this, _when.Year, _when.Month-1, _when.Day);
	}

	public void OnDateSet (DatePicker view, int year, int monthOfYear, int dayOfMonth)
	{
		// Create and notify about the selected date.
		DateTime selectedDate = new DateTime(year, monthOfYear+1, dayOfMonth);
		_dateSelectedHandler (selectedDate);
	}
}
