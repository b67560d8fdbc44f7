/*
 * A WPF dialog for choosing which document templates a plugin configuration uses. Assigning
 * PluginConfig builds a Config, and the ConfigData setter turns the provider's templates into a
 * checkable list. Templates are fetched from the hierarchy provider once and then cached. The save
 * command writes the checked template Ids back into the same Config, and the PluginConfig getter
 * turns that Config back into a dictionary.
 */
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    /// <summary>
    /// Interaction logic for ConfigWindow.xaml
    /// </summary>
    public partial class ConfigWindow : Window, IPluginConfigWindow
    {
        private readonly cyroRel.API.IHierarchyProvider _provider;
        private static readonly ILog _log = log4net.LogManager.GetLogger(typeof(ConfigWindow).FullName);
        private DocTemplate[] _docTemplates;

        private DocTemplate[] docTemplates
        {
            get
            {
                // Only a successful fetch is cached, so after a failure the next read calls the
                // provider again.
                if (_docTemplates != null) return _docTemplates;
                var docTemplateProviderResult = AsyncHelpers.RunSync(() => _provider.DocTemplate_FindAsync(null));
                if (docTemplateProviderResult.OperationResult != cyroRel.API.HierarchyProviderOperationResult.Success) return null;
                // A successful result with a null collection is cached as an empty array.
                _docTemplates = docTemplateProviderResult.Result?.ToArray() ?? new DocTemplate[] { };
                return _docTemplates;
            }
        }

        public ConfigWindow(cyroRel.API.IHierarchyProvider provider)
        {
            this.InitializeComponent();
            _provider = provider ?? throw new System.ArgumentNullException(nameof(provider));
        }
        private Config currentConfig;
        public Config ConfigData
        {
            get { return currentConfig; }
            set
            {
                currentConfig = value;
                // The list is rebuilt from scratch each time a configuration is assigned.
                TemplateNames = new ObservableCollection<CheckedListItem<DocTemplate>>();
                // A failed template fetch yields an empty list.
                foreach (DocTemplate dto in docTemplates ?? new DocTemplate[] { })
                {
                    // A match on Id takes priority, so the name check below only runs for
                    // templates that are not already checked.
                    bool isChecked = false
                        || (null != currentConfig.TemplateIDs && currentConfig.TemplateIDs.Contains(dto.Id));
                    // Legacy configurations stored template names rather than Ids, so a template
                    // whose name matches is still shown as checked.
                    if (!isChecked && currentConfig.HasOldStyleConfiguration && currentConfig.TemplateNames.Contains(dto.Name))
                    {
                        _log.Warn("Using old configuration with DocTemplate name: " + dto.Name);
                        isChecked = true;
                    }
                    TemplateNames.Add(new CheckedListItem<DocTemplate>(dto, isChecked));
                }
            }
        }

        public ObservableCollection<CheckedListItem<DocTemplate>> TemplateNames { get; set; }

        public Dictionary<string, string> PluginConfig
        {
            get { return ConfigData.ConvertToPluginConfig(); }
            // This goes through the ConfigData setter, so assigning a dictionary also rebuilds the
            // checkbox list.
            set { ConfigData = new Config(value, _provider); }
        }

        /// <summary>
        /// Saves the selection from the list to the configuration
        /// </summary>
        public ICommand btnSaveConfig => new DelegateCommand(
            () =>
            {
                // Only checked items are kept; for example, two of five checked gives an array of
                // two Ids.
                currentConfig.TemplateIDs = TemplateNames.Where(i => i.IsChecked).Select(i => i.Item.Id).ToArray();
                if (currentConfig.HasOldStyleConfiguration)
                {
                    _log.Info("Keeping old style configuration TemplateNames until conversion was successful!");
                }
                // A true DialogResult tells the caller to read PluginConfig.
                DialogResult = true;
                Close();
            }, () => true);

        public ICommand btnCancelConfig => new DelegateCommand(
            () =>
            {
                DialogResult = false;
                Close();
            });
    }
}
