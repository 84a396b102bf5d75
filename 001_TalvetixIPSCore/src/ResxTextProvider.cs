/*
 * Supplies localized text to MvvmCross from a resource manager. The key is built as
 * namespace.type.name, leaving out empty parts, and is looked up in CurrentLanguage, which starts
 * as the UI culture at construction. The second overload fills the found text with format
 * arguments.
 */
using System.Globalization;
using System.Resources;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core
{
	/// <summary>
	/// Resx text provider.
	/// </summary>
	public class ResxTextProvider : IMvxTextProvider
	{
		private readonly ResourceManager _resourceManager;

		public ResxTextProvider(ResourceManager resourceManager)
		{
			_resourceManager = resourceManager;
			CurrentLanguage = CultureInfo.CurrentUICulture;
		}

		public CultureInfo CurrentLanguage { get; set; }

		public string GetText(string namespaceKey, string typeKey, string name)
		{
			var key = name;
  			if (!string.IsNullOrEmpty(typeKey)) {
				// Example: namespace "App", type "Home", name "Title" give the key
				// "App.Home.Title"; with an empty type the key is "App.Title".
				key = string.Format("{0}.{1}", typeKey, key);
			}

			if (!string.IsNullOrEmpty(namespaceKey)) {
				key = string.Format("{0}.{1}", namespaceKey, key);				
			}

			return _resourceManager.GetString(key, CurrentLanguage);
		}

		public string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs)
		{
			var text = GetText(namespaceKey, typeKey, name);

			// Missing text comes back as is, without formatting.
			if (string.IsNullOrEmpty(text))
				return text;

			return string.Format(text, formatArgs);
		}
	}
}
