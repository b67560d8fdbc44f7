/*
 * Provides the "GridButtonBarAddLink" editor control and its settings. The settings persist only a
 * repository id. GetConfig seeds a default from the definition's FormatParam, and the Repository
 * property turns the id into an id/name pair through ModuleCache. Two property-grid converters
 * fill the dropdowns. One lists the ordered repositories. The other makes a blocking provider call
 * to list the column names of the selected repository for DisplayColumn.
 */
using HierarchyCommon;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("GridButtonBarAddLink", "", new[] { typeof(GridButtonBarAddLinkEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GridButtonBarAddLinkEditorControl : BaseEditorControl
    {
        private static readonly ILog _log = LogManager.GetLogger(typeof(GridButtonBarAddLinkEditorControl));
        // Forwards to ModuleCache on every access; nothing is cached here.
        [Obsolete("Use ModuleCache.Instance.OrderedRepositories")]
        protected static List<KeyValuePair<int, string>> Repositories => ModuleCache.Instance.OrderedRepositories;
        public override string DisplayName => Localization.ExtraAttributes_GridButtonBarAddLink_DisplayName;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) => WPF?.GetFactoryControl(attributeDefinition);

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is GridButtonBarAddLinkEditorControlConfig config)
                return config;

            // -1 means no repository; RepositoryFieldsConverter only queries ids greater than 0.
            config = new GridButtonBarAddLinkEditorControlConfig() { RepositoryId = -1 };
            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                int id = -1;
                // FormatParam "12" gives RepositoryId 12; "abc" or "12a" fails to parse and the id
                // stays -1.
                if (int.TryParse(attributeDefinition.FormatParam, out id))
                {
                    config.RepositoryId = id;
                }
            }
            return config;
        }

        public class GridButtonBarAddLinkEditorControlConfig : ExtraAttributeConfigBase
        {
            /// <summary>
            /// RepositoryId is the value that gets serialized; it is hidden from the grid, which
            /// edits it through Repository instead.
            /// </summary>
            [Browsable(false)]
            public int RepositoryId { get; set; }
            [XmlIgnore]
            [Browsable(false)]
            public List<int> ExistingSeqIds;
            /// <summary>
            /// Not serialized and recomputed from RepositoryId on each read; the setter keeps only
            /// the Key, so assigning (5, "Docs") just sets RepositoryId to 5.
            /// </summary>
            [XmlIgnore]
            [PropertySortOrder(1)]
            [TypeConverter(typeof(RepositoryConverter))]
            [DisplayName("$ExtraAttributes_GridButtonBarAddLink_Repository_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBarAddLink_Repository_Description")]
            public KeyValuePair<int, string> Repository
            {
                get { return ModuleCache.Instance.GetRepository(RepositoryId); }
                set { RepositoryId = value.Key; }
            }
            [PropertySortOrder(3)]
            [TypeConverter(typeof(RepositoryFieldsConverter))]
            [DisplayName("$ExtraAttributes_GridButtonBarAddLink_DisplayColumn_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBarAddLink_DisplayColumn_Description")]
            public string DisplayColumn { get; set; } = "VALUE";
        }

        public class RepositoryConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The standard values are the id/name pairs themselves, not strings.
                return new StandardValuesCollection(ModuleCache.Instance.OrderedRepositories);
            }
        }

        public class RepositoryFieldsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Columns are fetched only when the grid is editing this config type and a
                // positive repository id is set.
                if (context.Instance is GridButtonBarAddLinkEditorControlConfig lookupConfig)
                {
                    if (lookupConfig.RepositoryId > 0)
                    {
                        // RunSync blocks the calling thread until the async field lookup
                        // completes, and it runs every time the grid asks for the list.
                        var lookupResult = AsyncHelpers.RunSync(() => ModuleCache.Instance.Provider.Lookup_GetFieldsAsync(lookupConfig.RepositoryId));
                        if (lookupResult.OperationResult == HierarchyProviderOperationResult.Success)
                        {
                            return new StandardValuesCollection(lookupResult.Result.Select(f => f.ColumnName).ToArray());
                        }
                    }
                }
                // Any other case (different instance, no repository, or an unsuccessful lookup)
                // offers a single empty entry.
                return new StandardValuesCollection(new[] { string.Empty });
            }
        }
    }
}
