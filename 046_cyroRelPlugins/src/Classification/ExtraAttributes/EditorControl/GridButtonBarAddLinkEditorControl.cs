/*
 * Provides the editor-control plugin for adding links from a grid button bar, tied to one
 * repository. GetConfig returns the stored config or builds one from the legacy FormatParam, which
 * it reads as a repository id. The config serializes RepositoryId and RepositoryName, while the
 * browsable Repository pair is assembled from them on read and split back into them on write.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Xml.Serialization;

using cyroRel.API.Plugins;

using Nornenia.Unify.Common;

using Serilog;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("GridButtonBarAddLink", "", typeof(GridButtonBarAddLinkEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GridButtonBarAddLinkEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_GridButtonBarAddLink_DisplayName;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is GridButtonBarAddLinkEditorControlConfig gridButtonBarAddLinkEditorControlConfig)
            {
                return gridButtonBarAddLinkEditorControlConfig;
            }

            // -1 marks no repository and stays when FormatParam is empty or not an integer; "42"
            // gives 42 but "abc" keeps -1. RepositoryName is left null here.
            gridButtonBarAddLinkEditorControlConfig = new GridButtonBarAddLinkEditorControlConfig
            {
                RepositoryId = -1
            };

            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                int repositoryId = -1;
                if (int.TryParse(attributeDefinition.FormatParam, out repositoryId))
                {
                    gridButtonBarAddLinkEditorControlConfig.RepositoryId = repositoryId;
                }
            }

            return gridButtonBarAddLinkEditorControlConfig;
        }

        public class GridButtonBarAddLinkEditorControlConfig : ExtraAttributeConfigBase, IRepositoryIdConfiguration, IModuleCacheOverrideProvider
        {
            [XmlIgnore]
            [Browsable(false)]
            IModuleCache? IModuleCacheOverrideProvider.ModuleCacheOverride { get; set; }

            /// <summary>
            /// Passed by reference to the repository helpers below, so they can store the last
            /// resolved id/name pair on this instance between get and set.
            /// </summary>
            internal KeyValuePair<int, string>? _lastRepository;

            [XmlIgnore]
            [Obsolete("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.")]
            [TypeConverter(typeof(RepositoryIdNameConverter))]
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_GridButtonBarAddLink_Repository_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBarAddLink_Repository_Description")]
            public KeyValuePair<int, string> Repository
            {
                get => this.GetRepositoryInfo(RepositoryId, RepositoryName, ref _lastRepository);
                // The two lambdas write the chosen id and name back into the serialized
                // properties.
                set => this.SaveRepositoryInfo(value, a => RepositoryId = a, a => RepositoryName = a, ref _lastRepository);
            }

            [Browsable(false)]
            public int RepositoryId { get; set; }

            [Browsable(false)]
            public string RepositoryName { get; set; }

            /// <summary>
            /// Explicit implementation that forwards to the public RepositoryId.
            /// </summary>
            [XmlIgnore]
            [Browsable(false)]
            int IRepositoryIdConfiguration.RepositoryId => RepositoryId;

            /// <summary>
            /// Defaults to "VALUE"; RepositoryFieldsConverter supplies the picker's choices.
            /// </summary>
            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_GridButtonBarAddLink_DisplayColumn_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBarAddLink_DisplayColumn_Description")]
            [TypeConverter(typeof(RepositoryFieldsConverter))]
            public string DisplayColumn { get; set; } = "VALUE";

            /// <summary>
            /// Runtime-only list, excluded from XML and hidden from the property grid; it is null
            /// until assigned.
            /// </summary>
            [Browsable(false)]
            [XmlIgnore]
            public List<int>? ExistingSeqIds;
        }
    }
}
