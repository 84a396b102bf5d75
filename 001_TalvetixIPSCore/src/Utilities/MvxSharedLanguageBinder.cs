/*
 * Extends the MvvmCross language binder so that a text key containing a dot is looked up with
 * empty namespace and type names, as a shared key. Other keys go through the binder's own
 * namespace and type.
 */
using MvvmCross.Localization;
using System;

namespace Talvetix.IPS.Core.Utilities
{
    // http://stackoverflow.com/a/28525772

    public class MvxSharedLanguageBinder : MvxLanguageBinder 
    {
        public const string SharedKey = ".";

        public MvxSharedLanguageBinder(string namespaceName = null, string typeName = null)
            : base(namespaceName, typeName)
        {
            
        }

        /// <summary>
        /// Example: "Common.Ok" takes the shared path; "Title" and null or blank keys fall through
        /// to the base lookup.
        /// </summary>
        public override string GetText(string entryKey)
        {
            if (!String.IsNullOrWhiteSpace(entryKey) && (entryKey.Contains(MvxSharedLanguageBinder.SharedKey)))
            {
                return base.GetText("" ,"", entryKey);                
            }

            return base.GetText(entryKey);
        }


    }
}
