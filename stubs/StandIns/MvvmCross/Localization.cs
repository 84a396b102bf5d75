// Stand-in for MvvmCross 5's localization (MvvmCross.Localization), which no registry serves.
using MvvmCross.Platform;

namespace MvvmCross.Localization
{
    public interface IMvxTextProvider
    {
        string GetText(string namespaceKey, string typeKey, string name);
        string GetText(string namespaceKey, string typeKey, string name, params object[] formatArgs);
    }

    public interface IMvxLanguageBinder
    {
        string GetText(string entryKey);
    }

    /// <summary>
    /// Looks texts up through the registered IMvxTextProvider under its namespace and type name.
    /// </summary>
    public class MvxLanguageBinder : IMvxLanguageBinder
    {
        private readonly string _namespaceName;
        private readonly string _typeName;

        public MvxLanguageBinder(string namespaceName = null, string typeName = null)
        {
            _namespaceName = namespaceName;
            _typeName = typeName;
        }

        public virtual string GetText(string entryKey)
        {
            return GetText(_namespaceName, _typeName, entryKey);
        }

        protected virtual string GetText(string namespaceKey, string typeKey, string entryKey)
        {
            return Mvx.Resolve<IMvxTextProvider>().GetText(namespaceKey, typeKey, entryKey);
        }
    }
}
