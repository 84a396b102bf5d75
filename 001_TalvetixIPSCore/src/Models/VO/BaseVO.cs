/*
 * TextSource returns a fresh language binder on each read, keyed by the runtime subclass's name.
 */
using Talvetix.IPS.Core.Utilities;
using MvvmCross.Localization;

namespace Talvetix.IPS.Core.Models.VO
{
    public class BaseVO
    {
		public IMvxLanguageBinder TextSource
        {
            get
            {
                return new MvxSharedLanguageBinder("", GetType().Name);
            }
        }
    }
}
