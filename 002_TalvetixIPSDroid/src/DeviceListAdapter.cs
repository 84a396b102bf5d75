/*
 * Backs a device list in which MvvmCross inflates and binds each row from its template. This
 * adapter then sets the row's status, battery and signal icons and the not-paired banner by hand
 * from the row's DeviceSummaryVO. Each status enum is mapped to a drawable by its own switch, and
 * any value outside the listed cases falls back to a default icon. Rows are recycled, so every
 * call sets each icon and the banner's visibility again instead of relying on what the row showed
 * before.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Models.VO;
using Talvetix.IPS.Droid.Layout;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;

namespace Talvetix.IPS.Droid
{
	public class DeviceListAdapter : MvxAdapter<DeviceSummaryVO>
	{
		public DeviceListAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
		{

		}

		/// <summary>
		/// The position serves as the id, so ids follow list order and do not stay with a device
		/// when the list changes.
		/// </summary>
		public override long GetItemId(int position)
		{
			return position;
		}

		protected override View GetView(int position, View convertView, ViewGroup parent, int templateId)
		{
			// The base call inflates or reuses the row and applies the template's bindings. The
			// icons below are set after that and overwrite whatever a recycled row still showed.
			View view = base.GetView(position, convertView, parent, templateId);

			var deviceSummaryVO = GetRawItem(position) as DeviceSummaryVO;
			if(deviceSummaryVO != null)
			{
				setDeviceStatusIcon(view, deviceSummaryVO);
				setDeviceBatteryIcon(view, deviceSummaryVO);
				setDeviceSignalIcon(view, deviceSummaryVO);
				setIsPaired(view, deviceSummaryVO);
			}

			return view;
		}

		private void setIsPaired(View row, DeviceSummaryVO deviceSummaryVO)
		{
			var layoutNotPaired = row.FindViewById<RelativeLayout>(Resource.Id.listItemDeviceLayout_notPaired);
			var layoutPaired = row.FindViewById<RelativeLayout>(Resource.Id.listItemDeviceLayout_paired);

			// Both branches set the visibility explicitly, so a recycled row that came from a
			// not-paired device does not keep its banner when it shows a paired one.
			if(deviceSummaryVO.Paired)
			{
				layoutNotPaired.Visibility = ViewStates.Gone;
			}
			else
			{
				layoutNotPaired.Visibility = ViewStates.Visible;
			}
		}

		private void setDeviceStatusIcon(View row, DeviceSummaryVO deviceSummaryVO)
		{
			var image = row.FindViewById<ImageView>(Resource.Id.listItemDeviceLayout_Icon_Status);
			image.SetImageResource(GetImageIdForAlarm(deviceSummaryVO.AlarmStatus));
		}

		private void setDeviceBatteryIcon(View row, DeviceSummaryVO deviceSummaryVO)
		{
			var image = row.FindViewById<ImageView>(Resource.Id.listItemDeviceLayout_Icon_Battery);
			image.SetImageResource(GetImageIdForBattery(deviceSummaryVO.BatteryStatus));
		}

		private void setDeviceSignalIcon(View row, DeviceSummaryVO deviceSummaryVO)
		{
			var image = row.FindViewById<ImageView>(Resource.Id.listItemDeviceLayout_Icon_Signal);
			image.SetImageResource(GetImageIdForSignal(deviceSummaryVO.SignalStatus));
		}

		private int GetImageIdForAlarm(AlarmStatusEnum alarmStatus)
		{
			switch (alarmStatus)
			{
			case AlarmStatusEnum.Normal:
				return Resource.Drawable.aos_ico_device_normal;
			case AlarmStatusEnum.Warning:
				return Resource.Drawable.aos_ico_device_warning;
			case AlarmStatusEnum.Fault:
				return Resource.Drawable.aos_ico_device_alarm;
			// Any alarm status other than Normal, Warning or Fault gets the disabled device icon,
			// and Fault uses the alarm drawable.
			default:
				return Resource.Drawable.aos_ico_device_disable;
			}
		}

		private int GetImageIdForSignal(SignalStatusEnum signalStatus)
		{
			switch (signalStatus)
			{
			case SignalStatusEnum.Lowest:
				return Resource.Drawable.aos_ico_device_wifi_1;
			case SignalStatusEnum.Low:
				return Resource.Drawable.aos_ico_device_wifi_2;
			case SignalStatusEnum.Medium:
				return Resource.Drawable.aos_ico_device_wifi_3;
			case SignalStatusEnum.High:
				return Resource.Drawable.aos_ico_device_wifi_4;
			case SignalStatusEnum.Highest:
				return Resource.Drawable.aos_ico_device_wifi_5;
			// Any signal value outside the five listed levels gets the wifi_0 icon.
			default:
				return Resource.Drawable.aos_ico_device_wifi_0;
			}
		}

		private int GetImageIdForBattery(BatteryStatusEnum batteryStatus)
		{
			switch (batteryStatus)
			{
				case BatteryStatusEnum.OK:
					return Resource.Drawable.aos_ico_device_batt_ok;
				case BatteryStatusEnum.Low:
					return Resource.Drawable.aos_ico_device_batt_low;
				case BatteryStatusEnum.Replace:
					return Resource.Drawable.aos_ico_device_batt_replace;
				default:
					return Resource.Drawable.aos_ico_device_batt_unknown;
			}
		}
	}
}
