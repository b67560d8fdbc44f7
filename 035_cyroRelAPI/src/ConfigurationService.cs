/*
 * Holds one process-wide UnifyConfiguration, loaded from the default config file on first read
 * unless one was assigned before; later reads return that same object until the setter replaces
 * it.
 */
namespace cyroRel.API
{
    public sealed class ConfigurationService
    {
        private static readonly ConfigurationService _instance = new ConfigurationService();

        private UnifyConfiguration _configuration;

        public static ConfigurationService Instance
        {
            get { return _instance; }
        }

        private ConfigurationService()
        {
        }

        public UnifyConfiguration Configuration
        {
            get
            {
                if (_configuration == null)
                {
                    _configuration = UnifyConfiguration.LoadFromFile();
                }
                return _configuration;
            }
            set
            {
                // Assigning null makes the next read load the file again.
                _configuration = value;
            }
        }
    }
}
