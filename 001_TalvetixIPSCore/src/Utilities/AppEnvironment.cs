namespace Talvetix.IPS.Core.Utilities
{
    /// <summary>
    /// Holds an environment name. The class imposes no allowed values.
    /// </summary>
    public class AppEnvironment
    {
        public string Name { get; set; }

        /// <summary>
        /// Optional: the IPS server's base URL, in place of the environment's own.
        /// </summary>
        public string IPSBaseUrl { get; set; }

        /// <summary>
        /// Optional: the user name and password the login screen starts with.
        /// </summary>
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
