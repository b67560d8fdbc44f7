/*
 * Runs the license-plate plugin's configuration dialog. The host assigns a string dictionary to
 * PluginConfig, and the setter wraps it in a new Config. On the way back, the getter turns
 * ConfigData into a one-entry dictionary keyed by the name of LicenseAttributeName. The save and
 * cancel commands only set DialogResult and close the window, so the caller decides from that
 * result whether to keep the edited value.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Plugins.Classification.LicensePlate
{
    public partial class ConfigWindow : Window, IPluginConfigWindow
    {
        #region constructor

        public ConfigWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region public properties that implement IPluginConfigWindow Interface

        /// <summary>
        /// Configuration data
        /// </summary>
        public Config ConfigData
        {
            get { return currentConfig; }
            set { currentConfig = value; }
        }

        /// <summary>
        /// Config dictionary property provides data to the unify client
        /// </summary>
        public Dictionary<string, string> PluginConfig
        {
            get
            {
                // ConfigData must have been set, directly or through the PluginConfig setter,
                // before this getter runs; otherwise the call is made on a null reference.
                return ConfigData.ConvertToPluginConfig();
            }
            set
            {
                // A null dictionary, or one without the LicenseAttributeName key, leaves the
                // attribute name null, because this constructor does not run the default one that
                // sets an empty string.
                ConfigData = new Config(value);
            }
        }

        #endregion

        #region command implementations

        public ICommand btnSaveConfig
        {
            get
            {
                // A new command object is built on every read of the property, and its can-execute
                // delegate always allows execution.
                return new DelegateCommand( 
                    () =>
                    {
                        // The value assigned here becomes the result of ShowDialog, which the
                        // caller checks to decide whether to persist PluginConfig.
                        this.DialogResult = true; // Write config in unify to file
                        this.Close();
                    },
                    () => true
                );
            }
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                    {
                        this.DialogResult = false; // Discard changes
                        this.Close();
                    }
                );
            }
        }

        #endregion

        #region member variables

        private Config currentConfig;

        #endregion
    }
}
