/*
 * A plugin settings window that lists document templates as checkable items. Assigning
 * PluginConfig builds a Config, and the ConfigData setter rebuilds the checklist from templates
 * fetched once from the provider. Save writes the checked template Ids back and closes with
 * DialogResult true; cancel closes with false.
 */
using log4net;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.Plugins.CommandAction.DocTemplates;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public partial class TemplateConfigWindow : Window, IPluginConfigWindow
    {
        private readonly IHierarchyProvider _provider;

        private DocTemplate[] _docTemplates = null;
        /// <summary>
        /// Loaded synchronously on first use; a Completed result with no templates is cached as an
        /// empty array, while a failed lookup yields null, leaves the field null, and is retried on
        /// the next access.
        /// </summary>
        DocTemplate[] docTemplates => _docTemplates ??= AsyncHelpers.RunSync(() => _provider.DocTemplate_FindAsync()) switch
        {
            ({ OperationResult: HierarchyProviderOperationResult.Completed } r) =>
                r.Result?.ToArray() ?? Array.Empty<DocTemplate>(),
            _ => null
        };

        private static readonly ILog _log = LogManager.GetLogger("cyroRel.Plugins.CommandAction.DocTemplates.ConfigWindow");

        private Config currentConfig;
        public Config ConfigData
        {
            get { return currentConfig; }
            set
            {
                currentConfig = value;

                TemplateNames = new ObservableCollection<CheckedListItem<DocTemplate>>();
                // A failed template lookup yields an empty list.
                foreach (var dt in docTemplates ?? Array.Empty<DocTemplate>())
                {
                    // Comparing with true treats a null TemplateIDs array as unchecked.
                    var chk = true == currentConfig.TemplateIDs?.Contains(dt.Id);

                    // Name matching is a fallback used only for old-style configs and only when
                    // the Id did not match.
                    if (false == chk && currentConfig.HasOldStyleConfiguration)
                    {
                        if (currentConfig.TemplateNames.Contains(dt.Name))
                        {
                            _log.Warn("Using old configuration with DocTemplate name: "+dt.Name);
                            chk = true;
                        }
                    }

                    TemplateNames.Add(new CheckedListItem<DocTemplate>(dt, chk));
                }
            }
        }

        public ObservableCollection<CheckedListItem<DocTemplate>> TemplateNames { get; set; }

        /// <summary>
        /// Setting this replaces ConfigData, which rebuilds TemplateNames; getting it converts the
        /// current config back.
        /// </summary>
        public Dictionary<string, string> PluginConfig { get { return ConfigData.ConvertToPluginConfig(); } set { ConfigData = new Config(value, _provider); } }
        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Replaces the Id list with the checked items; old-style TemplateNames are
                    // left as they are.
                    currentConfig.TemplateIDs = TemplateNames.Where(i => i.IsChecked).Select(i => i.Item.Id).ToArray();

                    if (currentConfig.HasOldStyleConfiguration)
                    {
                        _log.Info("Keeping old style configuration TemplateNames until conversion was successful!");
                    }

                    DialogResult = true;
                    base.Close();
                }, () => true);
            }
        }
        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DialogResult = false;
                    base.Close();
                });
            }
        }

        public TemplateConfigWindow(IHierarchyProvider provider)
        {
            InitializeComponent();

            // No templates are fetched here; that waits until ConfigData is first assigned.
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }
    }
}
