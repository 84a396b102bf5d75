/*
 * Supplies fixed Android values for the platform settings read through AppConfiguration.Platform:
 * a value converter range of 1000, and false or zero for the rest.
 */
using Talvetix.IPS.Core;

namespace Talvetix.IPS.Droid
{
	public class PlatformConfiguration: IPlatformConfiguration
	{
		public PlatformConfiguration() { }

		public bool SkipFirstBLEDialog
		{
			get
			{
				return false;
			}
		}

        public bool CloseModels
        {
            get
            {
                return false;
            }
        }

		public double ValueConverterRange
		{
			get
			{
				return 1000;
			}
		}

		public int InitialRefreshDelay
		{
			get
			{
				return 0;
			}
		}
	}
}
