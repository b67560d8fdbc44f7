/*
 * Registers the "Lookup_Combo" editor, whose options come from a repository chosen in its
 * settings. GetConfig and ApplyDefaultValue both go through GetMyConfig, which returns the stored
 * config or builds one from FormatParam. The IsMultiple flag in that config decides whether a
 * default becomes a list or a single value. The config keeps the repository as a serialized id and
 * name and exposes them together through Repository, whose accessors go through extension helpers
 * and a cached last pair. Child collections for column mappings and sorting are kept linked back
 * to their owning config, and a nested converter offers the names of other lookup attributes for
 * ParentLookupCommonName.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Serialization;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Utils;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.Linq;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Lookup_Combo", "", typeof(LookupComboEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LookupComboEditorControl : BaseEditorControl
    {
        internal LookupComboEditorControlConfig _config;

        public override string DisplayName => Localization.ExtraAttributes_LookupCombo_DisplayName;

        public LookupComboEditorControl()
        {
        }

        public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
        {
            // A default is applied only to an unset value, and only when the trimmed default has
            // text.
            if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value == null)
            {
                var config = GetMyConfig(attributeDefinition);

                // With IsMultiple true the default is parsed as a list of tokens; otherwise a
                // single parsed value is stored.
                if (config?.IsMultiple == true)
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokensList(attributeDefinition);
                }
                else
                {
                    attributeDefinition.Value = ApplyDefaultValue_ParseTokens(attributeDefinition);
                }
            }
        }

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            return GetMyConfig(attributeDefinition);
        }

        /// <summary>
        /// Worked cases: FormatParam "42" gives RepositoryId 42, while null, empty or "abc" keeps
        /// the -1 start value. A config built here is not stored back into
        /// attributeDefinition.Config, so each call without a matching stored config returns a new
        /// object.
        /// </summary>
        internal LookupComboEditorControlConfig GetMyConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is LookupComboEditorControlConfig c)
            {
                return c;
            }

            c = new LookupComboEditorControlConfig
            {
                RepositoryId = -1,
            };

            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam) &&
                int.TryParse(attributeDefinition.FormatParam, out int repId))
            {
                c.RepositoryId = repId;
            }

            return c;
        }

        public class LookupValueVisual
        {
            public int SeqId { get; set; }

            public int ParentSeqId { get; set; }

            public string Key { get; set; }

            public string Value { get; set; }

            public Dictionary<string, string> Others { get; set; }
        }

        /// <summary>
        /// It will display options according to the selected repository.
        /// </summary>
        public class LookupComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple,
                                                      IRepositoryIdConfiguration, IModuleCacheOverrideProvider
        {
            /// <summary>
            /// This is an explicit interface property, so it is reached only through
            /// IModuleCacheOverrideProvider. XmlIgnore keeps it out of XML serialization, and the
            /// other two attributes hide it from property grids and IntelliSense.
            /// </summary>
            [XmlIgnore]
            [Browsable(false)]
            [EditorBrowsable(EditorBrowsableState.Never)]
            IModuleCache IModuleCacheOverrideProvider.ModuleCacheOverride { get; set; }

            /// <summary>
            /// RepositoryId and RepositoryName are the serialized form of the repository choice.
            /// They are hidden from the grid, which edits them through Repository instead.
            /// </summary>
            [Browsable(false)]
            public int RepositoryId { get; set; }

            [Browsable(false)]
            public string RepositoryName { get; set; }

            [XmlIgnore]
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
            [TypeConverter(typeof(RepositoryIdNameConverter))]
            [Obsolete("The getter expects that ExtraAttributesStatics.InitializeScope() was called before or IModuleCacheOverrideProvider was initialized.", error: false)]
            public KeyValuePair<int, string> Repository
            {
                // The getter builds the pair from the id, the name and _lastRepository through the
                // GetRepositoryInfo extension. The setter passes callbacks so SaveRepositoryInfo
                // can write both stored properties, and it also receives _lastRepository by
                // reference.
                get => this.GetRepositoryInfo(RepositoryId, RepositoryName, ref _lastRepository);
                set => this.SaveRepositoryInfo(value, a => RepositoryId = a, a => RepositoryName = a, ref _lastRepository);
            }

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_LookupCombo_IsMultiple_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_IsMultiple_Description")]
            public bool IsMultiple { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_LookupCombo_UseContains_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_UseContains_Description")]
            public bool UseContains { get; set; }

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_LookupCombo_ParentLookupCommonName_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ParentLookupCommonName_Description")]
            [TypeConverter(typeof(LookupsCommonNamesConverter))]
            public string ParentLookupCommonName { get; set; } = string.Empty;

            /// <summary>
            /// DisplayColumn and KeyColumn both start as "VALUE".
            /// </summary>
            [PropertySortOrder(5)]
            [DisplayName("$ExtraAttributes_LookupCombo_DisplayColumn_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_DisplayColumn_Description")]
            [TypeConverter(typeof(RepositoryFieldsConverter))]
            public string DisplayColumn { get; set; } = "VALUE";

            [PropertySortOrder(6)]
            [DisplayName("$ExtraAttributes_LookupCombo_KeyColumn_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_KeyColumn_Description")]
            [TypeConverter(typeof(RepositoryFieldsConverter))]
            public string KeyColumn { get; set; } = "VALUE";

            [PropertySortOrder(7)]
            [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
            public string SearchValue { get; set; } = "";

            /// <summary>
            /// This is a read-only view of the same RepositoryId for code that holds the config as
            /// IRepositoryIdConfiguration.
            /// </summary>
            [XmlIgnore]
            [Browsable(false)]
            int IRepositoryIdConfiguration.RepositoryId => RepositoryId;

            /// <summary>
            /// Passed by reference to the repository helpers. As an internal field, it is skipped
            /// by XmlSerializer.
            /// </summary>
            internal KeyValuePair<int, string>? _lastRepository;

            private ColumnMappingsCollection _columnMappings;

            [PropertySortOrder(8)]
            [DisplayName("$ExtraAttributes_LookupCombo_ColumnMappings_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_ColumnMappings_Description")]
            public ColumnMappingsCollection ColumnMappings
            {
                // Created on first read with Parent set, so reading never yields null. Setting
                // null clears it, and the next read then creates a new empty collection.
                get => _columnMappings ?? (_columnMappings = new ColumnMappingsCollection { Parent = this });
                set
                {
                    _columnMappings = value;
                    if (value != null)
                    {
                        // Both the collection and each item are pointed back at this config, so an
                        // assigned collection is linked the same way as one created lazily.
                        value.Parent = this;
                        value.ForEach(a => a.Parent = this);
                    }
                }
            }

            private SortOptionsCollection _sorting;

            [PropertySortOrder(9)]
            [DisplayName("$ExtraAttributes_LookupCombo_Sorting_DisplayName")]
            [Description("$ExtraAttributes_LookupCombo_Sorting_Description")]
            public SortOptionsCollection Sorting
            {
                get => _sorting ?? (_sorting = new SortOptionsCollection { Parent = this });
                set
                {
                    _sorting = value;
                    if (value != null)
                    {
                        value.Parent = this;
                        // Unlike ColumnMappings, null entries are skipped when Parent is set on
                        // the items.
                        value.Where(a => a != null).ForEach(a => a.Parent = this);
                    }
                }
            }
        }

        [Obsolete("This class uses ExtraAttributesStatics.Attributes", error: false)]
        public class LookupsCommonNamesConverter : StringConverter
        {
            /// <summary>
            /// Returning true makes property grids offer GetStandardValues as a drop-down.
            /// Exclusivity is not overridden, so typed values outside the list stay allowed.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) =>
                true;

            /// <summary>
            /// Names come from every attribute whose Format equals "Lookup_Combo" in an ordinal,
            /// case-sensitive comparison, which matches this editor's export key. If Attributes is
            /// null, the null-conditional chain yields null, and that null is passed to the
            /// collection constructor.
            /// </summary>
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
                new StandardValuesCollection(ExtraAttributesStatics.Attributes
                                                                  ?.Where(a => string.Equals(a.Format, "Lookup_Combo"))
                                                                   .Select(a => a.Name)
                                                                   .ToArray() as ICollection);
        }
    }
}
