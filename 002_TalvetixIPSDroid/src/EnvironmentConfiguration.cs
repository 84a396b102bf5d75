using System.Collections.Generic;
using Android.Content.Res;
using Talvetix.IPS.Core;
using Talvetix.IPS.Core.Utilities;
using Newtonsoft.Json;

namespace Talvetix.IPS.Droid
{
	/// <summary>
	/// Loads the bundled environment file at construction, so the environment is set before any
	/// caller can use this instance.
	/// </summary>
	public class EnvironmentConfiguration : BaseEnvironmentConfiguration
	{
		public EnvironmentConfiguration(AssetManager assetManager)
		{
			LoadEnvironment(assetManager);
		}

		public void LoadEnvironment(AssetManager assetManager)
		{
			var assetText = new List<char>();

			using (var sr = assetManager.Open("environment.json"))
			{
				byte[] buffer = new byte[1024];
				int size = buffer.Length;
				int length;
				while ((length = sr.Read(buffer, 0, size)) > 0)
				{
					for (int i = 0; i < length; i++)
					{
						// Each byte becomes one char, so only single-byte text survives;
						// multi-byte characters in the file would be split.
						assetText.Add((char)buffer[i]);
					}
				}
			}

			var environment = JsonConvert.DeserializeObject<AppEnvironment>(new string(assetText.ToArray()));

			// The Name field picks the environment, an optional IPSBaseUrl replaces its IPS server
			// and Username and Password give its credentials; the platform is always Android here.
			SetEnvironment(environment.Name, PlatformEnum.Android, environment.IPSBaseUrl, environment.Username, environment.Password);
		}
	}
}
