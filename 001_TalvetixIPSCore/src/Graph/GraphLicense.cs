/*
 * Exposes the graph library's license key as a string constant, so its value is compiled into each
 * caller.
 */
namespace Talvetix.IPS.Core.Graph
{
	public static class GraphLicense
	{
		public const string XuniKey = "YOUR_XUNI_LICENSE_KEY";
	}
}
