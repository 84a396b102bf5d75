/*
 * Base converter that resolves the MvvmCross text provider once and exposes key lookup with empty
 * namespace and type names.
 */
using MvvmCross.Platform.Converters;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace Talvetix.IPS.Core.ValueConverters
{
	public class LocalizedTextValueConverter<T, V> : MvxValueConverter<T, V>
	{
		public LocalizedTextValueConverter()
		{
			_textProvider = Mvx.Resolve<IMvxTextProvider>();
		}

		public string GetText(string key)
		{
			return _textProvider.GetText(string.Empty, string.Empty, key);
		}

		private IMvxTextProvider _textProvider;
	}
}
