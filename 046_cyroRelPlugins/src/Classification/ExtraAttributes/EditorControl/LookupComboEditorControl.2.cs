/*
 * Defines the "Lookup_Combo" extra-attribute editor. Its config object stores a repository id,
 * display and key column names, a parent lookup name, search settings, column mappings and sort
 * options. Two type converters fill the property-grid drop-downs: RepositoryConverter reads the
 * repository list from ModuleCache, and LookupsCommonNamesConverter reads attribute names from the
 * shared base attribute list. GetMyConfig is where a config is resolved, and both GetConfig and
 * ApplyDefaultValue go through it, so its FormatParam fallback governs both. ApplyDefaultValue
 * then uses IsMultiple to choose between list and single token parsing of the default text.
 */
using cyroRel.Plugins.Classification.ExtraAttributes.DataProvider;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

using ExportExtraAttributeEditorControlAttribute = cyroRel.API.Plugins.ExportExtraAttributeEditorControl;
using IExportExtraAttributeEditorControl = cyroRel.API.Plugins.IExtraAttributeEditorMetadata;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

/// <summary>
/// Exported under the "Lookup_Combo" key, the same literal LookupsCommonNamesConverter compares
/// attribute formats against. NonShared gives every import its own instance.
/// </summary>
[ExportExtraAttributeEditorControl("Lookup_Combo", "", typeof(LookupComboEditorControlConfig))]
[PartCreationPolicy(CreationPolicy.NonShared)]
public class LookupComboEditorControl : BaseEditorControl
{
    #region Classes

    /// <summary>
    /// Plain data holder for one lookup entry. SeqId and ParentSeqId are integers, Key and Value
    /// are strings, and Others is a string-to-string map of any extra entries.
    /// </summary>
    public class LookupValueVisual
    {
        public int SeqId { get; set; }

        public int ParentSeqId { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }

        public Dictionary<string, string> Others { get; set; }
    }

    /// <summary>
    /// Settings edited in the property grid for one lookup attribute. PropertySortOrder fixes their
    /// grid order from 1 to 9.
    /// </summary>
    public class LookupComboEditorControlConfig : ExtraAttributeConfigBase, IExtraAttributeIsMultiple, IRepositoryIdConfiguration
    {
        #region Properties (3) 

        /// <summary>
        /// Hidden from the grid but still a public read/write property. It is the only stored form
        /// of the repository choice, because Repository below is XmlIgnore.
        /// </summary>
        [Browsable(false)]
        public int RepositoryId { get; set; }

        /// <summary>
        /// Grid-facing view of RepositoryId. The getter looks the pair up in ModuleCache on every
        /// read, and the setter keeps only the key. A chosen pair (7, "X") therefore stores 7, and
        /// the name is always re-read from the cache.
        /// </summary>
        [XmlIgnore]
        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_Repository_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Repository_Description")]
        [TypeConverter(typeof(RepositoryConverter))]
        public KeyValuePair<int, string> Repository
        {
            get
            {
                return ModuleCache.Instance.GetRepository(RepositoryId);
            }
            set
            {
                RepositoryId = value.Key;
            }
        }

        /// <summary>
        /// Read by ApplyDefaultValue to choose list parsing over single-value parsing of the
        /// default text.
        /// </summary>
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
        /// DisplayColumn and KeyColumn both default to the column name "VALUE", so an unchanged
        /// config takes the shown text and the key from the same column.
        /// </summary>
        [PropertySortOrder(5)]
        [DisplayName("$ExtraAttributes_LookupCombo_DisplayColumn_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_DisplayColumn_Description")]
        [TypeConverter(typeof(RepositoryFieldsConverter))]
        public string? DisplayColumn { get; set; } = "VALUE";

        [PropertySortOrder(6)]
        [DisplayName("$ExtraAttributes_LookupCombo_KeyColumn_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_KeyColumn_Description")]
        [TypeConverter(typeof(RepositoryFieldsConverter))]
        public string? KeyColumn { get; set; } = "VALUE";

        [PropertySortOrder(7)]
        [DisplayName("$ExtraAttributes_LookupCombo_SearchValue_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_SearchValue_Description")]
        public string SearchValue { get; set; } = "";

        #region ColumnMappings - field

        /// <summary>
        /// Left null until first read; the ColumnMappings getter creates it on demand.
        /// </summary>
        private ColumnMappingsCollection? _columnMappings = null;

        #endregion ColumnMappings - field

        #region ColumnMappings - property

        /// <summary>
        /// Gets or sets the value for the property ColumnMappings.
        /// </summary>
        [PropertySortOrder(8)]
        [DisplayName("$ExtraAttributes_LookupCombo_ColumnMappings_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_ColumnMappings_Description")]
        public ColumnMappingsCollection ColumnMappings
        {
            // Lazily creates an empty collection whose Parent is this config. Reading therefore
            // never returns null, even after the setter was given null.
            get => _columnMappings ??= new ColumnMappingsCollection() { Parent = this };
            set
            {
                _columnMappings = value;

                // Re-parents the collection and every item already in it, so mappings taken from
                // another config point back to this one. A null value is stored as is and replaced
                // on the next read.
                if (value != null)
                {
                    value.Parent = this;
                    value.ForEach(a => a.Parent = this);
                }
            }
        }

        #endregion ColumnMappings - property

        #region Sorting - field

        private SortOptionsCollection? _sorting = null;

        #endregion Sorting - field

        #region Sorting - property

        /// <summary>
        /// Gets or sets the value for the property Sorting.
        /// </summary>
        [PropertySortOrder(9)]
        [DisplayName("$ExtraAttributes_LookupCombo_Sorting_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_Sorting_Description")]
        public SortOptionsCollection Sorting
        {
            // Same lazy, parented creation as ColumnMappings, so Sorting never reads as null.
            get => _sorting ??= new SortOptionsCollection() { Parent = this };
            set
            {
                _sorting = value;

                if (value != null)
                {
                    value.Parent = this;
                    // Items in an assigned sort collection get this config as Parent, just as
                    // column mappings do.
                    value.ForEach(a => a.Parent = this);
                }
            }
        }

        #endregion Sorting - property

        #endregion Properties (3)
    }

    /// <summary>
    /// Supplies the grid's drop-down choices for Repository. Returning true from
    /// GetStandardValuesSupported is what makes the grid offer a list.
    /// </summary>
    public class RepositoryConverter : StringConverter
    {
        #region Methods (2) 

        // Public Methods (2) 

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The List<KeyValuePair<int, string>> from ModuleCache is passed as ICollection, so
            // each choice offered is an id/name pair.
            return new StandardValuesCollection(ModuleCache.Instance.Repositories as ICollection);
        }

        #endregion Methods (2) 
    }

    public class LookupsCommonNamesConverter : StringConverter
    {
        #region Methods (2) 

        // Public Methods (2) 

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Offers the Name of every attribute in the shared base list whose Format equals
            // "Lookup_Combo" exactly (ordinal, case-sensitive). These names are the candidates for
            // ParentLookupCommonName.
            return new StandardValuesCollection(_attributes?.Where((a) => a.Format.Equals("Lookup_Combo")).Select((a) => a.Name)
                .ToArray() as ICollection);
        }

        #endregion Methods (2) 
    }

    #endregion Classes

    #region Fields

    /// <summary>
    /// One logger for the type, named through reflection on the declaring type rather than a
    /// hard-coded name.
    /// </summary>
    private static readonly log4net.ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType!);

    internal LookupComboEditorControlConfig _config;

    #endregion Fields

    #region Constructors (1) 

    public LookupComboEditorControl() : base()
    {
    }

    #endregion Constructors (1) 

    #region Properties (2) 

    /// <summary>
    /// Exposes the base class's static attribute list and UI state service to internal code outside
    /// this class.
    /// </summary>
    internal List<ExtraAttributeDefinition> BaseAttributes => BaseEditorControl._attributes;

    internal API.IUIStateService BaseUiStateInstance => BaseEditorControl._uiStateInstance;

    [Obsolete("Use ModuleCache.Instance.Repositories")]
    protected static List<KeyValuePair<int, string>> Repositories { get => ModuleCache.Instance.Repositories; }

    #endregion Properties

    #region IExportExtraAttributeEditorControl Members

    /// <summary>
    /// Gets the name of editor.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public override string DisplayName => Localization.ExtraAttributes_LookupCombo_DisplayName;

    /// <summary>
    /// Applies the default value.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    public override void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition)
    {
        // Only fills an unset value, and an existing Value is never overwritten. The default is
        // trimmed first, so a default of "  " counts as empty here.
        if (!string.IsNullOrEmpty(attributeDefinition.DefaultValue?.Trim()) && attributeDefinition.Value is null)
        {
            var config = GetMyConfig(attributeDefinition);
            if (config is null)
            {
                return;
            }

            // With IsMultiple true, the default is parsed as a token list; otherwise it is parsed
            // as a single value.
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

    /// <summary>
    /// Gets the factory control.
    /// </summary>
    /// <param name="attributeDefinition">The attribute definition.</param>
    /// <returns></returns>
    public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition) =>
        WPF?.GetFactoryControl(attributeDefinition);

    public override ExtraAttributeConfigBase? GetConfig(ExtraAttributeDefinition attributeDefinition) =>
        GetMyConfig(attributeDefinition);

    #endregion IExportExtraAttributeEditorControl Members

    #region Methods

    /// <summary>
    /// When the definition already holds a config of this type, returns that same instance, so
    /// edits to it change the definition. Otherwise builds a default that is not stored back on the
    /// definition.
    /// </summary>
    internal LookupComboEditorControlConfig? GetMyConfig(ExtraAttributeDefinition attributeDefinition)
    {
        if (attributeDefinition.Config is LookupComboEditorControlConfig)
        {
            return (LookupComboEditorControlConfig)attributeDefinition.Config;
        }

        // -1 marks no repository. It stays unless FormatParam is a whole number: "12" gives
        // RepositoryId 12, while "abc" or an empty FormatParam keeps -1.
        var res = new LookupComboEditorControlConfig { RepositoryId = -1 };
        if (!string.IsNullOrEmpty(attributeDefinition.FormatParam) && int.TryParse(attributeDefinition.FormatParam, out var intVal))
        {
            res.RepositoryId = intVal;
        }

        return res;
    }

    #endregion Methods
}
