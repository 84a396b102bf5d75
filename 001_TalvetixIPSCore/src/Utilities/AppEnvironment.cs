namespace Talvetix.IPS.Core.Utilities
{
    /// <summary>
    /// Holds an environment name. The class imposes no allowed values.
    /// </summary>
    public class AppEnvironment
    {
        public string Name { get; set; }
    }
}
