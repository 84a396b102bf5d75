/*
 * Holds the settings for one deployment environment and platform. SetEnvironment parses an
 * environment name and, for a recognised type, sets the server and license addresses, certificate
 * mode, credentials and pairing flag. An optional base address can then replace the server
 * address. The constructor applies Development settings for an unknown platform, and the read-only
 * properties expose the stored values.
 */
using System;
using Talvetix.IPS.Core.Extensions;

namespace Talvetix.IPS.Core
{
    /// <summary>
    /// Base environment configuration.
    /// </summary>
    public abstract class BaseEnvironmentConfiguration : IEnvironmentConfiguration
    {
        #region Private Data Members

        private EnvironmentEnum _type;
        private PlatformEnum _platform;

        private String _ipsBaseUrl;
        private String _ipsEulaUrl;
        private Boolean _selfSignedCert;
        private String _username;
        private String _password;
        private Boolean _allowLoosePairing;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseEnvironmentConfiguration"/> class.
        /// </summary>
        public BaseEnvironmentConfiguration()
        {
            // Runs before any derived constructor body, so the fields are already filled; a
            // subclass can call SetEnvironment again to replace them.
            SetEnvironment("Development", PlatformEnum.Unknown);
        }

        #endregion

        #region IEnvironmentConfiguration Implementation

        public String Name
        {
            get
            {
                // Name is rebuilt from the parsed enum, so it can differ from the string that was
                // passed in.
                return _type.ToShortName();
            }
        }

        public String IPSBaseUrl
        {
            get
            {
                return _ipsBaseUrl;
            }
        }

        public String IPSEulaUrl
        {
            get
            {
                return _ipsEulaUrl;
            }
        }

        public Boolean SelfSignedCert
        {
            get
            {
                return _selfSignedCert;
            }
        }

        public String Username
        {
            get
            {
                return _username;
            }
        }

        public String Password
        {
            get
            {
                return _password;
            }
        }

        public String CrashReportingKey
        {
            get
            {
				// The key is looked up on every read from the current platform and type, so it
				// follows any later SetEnvironment call.
				return AppConfiguration.CrashReportKeys.GetKey(_platform, _type);
            }
        }

        public Boolean AllowLoosePairing
        {
            get
            {
                return _allowLoosePairing;
            }
        }

        /// <summary>
        /// Name is parsed with ToEnvironment; a type outside the three cases leaves all URLs and
        /// credentials as previously set. QA and Development take their credentials from the
        /// environment's settings, empty when none are given.
        /// </summary>
        public void SetEnvironment(String name, PlatformEnum platform, String ipsBaseUrl = null, String username = null, String password = null)
        {
			// The type and platform are stored before the switch, so Name and CrashReportingKey
			// change even when the switch falls to default.
			_type = name.ToEnvironment();
			_platform = platform;

			switch (_type)
            {
                // Production ignores the username and password arguments and stores empty strings.
                case EnvironmentEnum.Production:
                    _ipsBaseUrl = "https://mobile.example/api/v1/";
                    _ipsEulaUrl = "https://mobile.example/api/v1/license";
                    // Production is the only case that turns off self-signed certificate
                    // acceptance; QA and Development set it to true.
                    _selfSignedCert = false;
                    _username = "";
                    _password = "";
                    // All three cases set loose pairing to false; the default case keeps whatever
                    // value was there before.
                    _allowLoosePairing = false;
                    break;

                case EnvironmentEnum.QA:
                    _ipsBaseUrl = "https://mobile-dev.example/api/v1/";
                    // QA pairs the development server address with Production's license address.
                    _ipsEulaUrl = "https://mobile.example/api/v1/license";
                    _selfSignedCert = true;
                    _username = username ?? "";
                    _password = password ?? "";
                    _allowLoosePairing = false;
                    break;
                    
                case EnvironmentEnum.Development:
                    _ipsBaseUrl = "https://mobile-dev.example/api/v1/";
                    _ipsEulaUrl = "https://mobile-dev.example/api/v1/license";
                    _selfSignedCert = true;
                    _username = username ?? "";
                    _password = password ?? "";
                    _allowLoosePairing = false; 
                    break;

                default:
                    break;
            }

            // A base URL given with the environment points the app at another IPS server.
            if (!String.IsNullOrEmpty(ipsBaseUrl))
            {
                // This override is applied after the switch, including when the type was
                // unrecognised. Null and empty values are both ignored.
                _ipsBaseUrl = ipsBaseUrl;
            }
        }

        #endregion
    }
}
