using Nornenia.Archive;
using Nornenia.Config;

namespace Nornenia.Archive
{
    /// <summary>
    /// Loads the service settings, by default from nornenia.settings.json.
    /// </summary>
    public class NorneniaConfigLoader : Nornenia.Config.NorneniaConfigLoader<NorneniaConfigSection>
    {
        public NorneniaConfigLoader() : base("nornenia.settings.json")
        {
        }

        public NorneniaConfigLoader(string appSettingsJsonPath) : base(appSettingsJsonPath)
        {
        }
    }
}
