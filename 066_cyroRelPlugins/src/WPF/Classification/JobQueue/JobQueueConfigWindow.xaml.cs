/*
 * Plugin configuration window that holds a job-queue Config and converts it to and from the host's
 * string dictionary through PluginConfig.
 */
using cyroRel.API.Plugins;
using System.Collections.Generic;
using System.Windows;

namespace cyroRel.Plugins.WPF.Classification.JobQueue
{
    public partial class JobQueueConfigWindow : Window, IPluginConfigWindow
    {
        private Plugins.Classification.JobQueue.Config _configData;

        public JobQueueConfigWindow()
        {
            InitializeComponent();
        }

        public Plugins.Classification.JobQueue.Config ConfigData { get { return _configData; } set { _configData = value; } }

        public Dictionary<string, string> PluginConfig
        {
            get
            {
                // ConfigData must be set, directly or through the setter below, before this is
                // read.
                return ConfigData.ConvertToPluginConfig();
            }
            set
            {
                // Each assignment builds a new Config from the dictionary and replaces the
                // previous ConfigData object.
                ConfigData = new Plugins.Classification.JobQueue.Config(value);
            }
        }
    }
}
