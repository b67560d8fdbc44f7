/*
 * One mapping between a lookup-source column name and an attribute common name, edited as an
 * expandable object in a property grid with localized display names. The repository Id it reports
 * is taken from the parent configuration that ColumnMappingsCollection assigns, so the mapping
 * does not store one itself.
 */
using System.ComponentModel;
using Nornenia.Unify.Common;
using System.Xml.Serialization;

namespace cyroRel.Plugins.Classification.ExtraAttributes.DataProvider
{
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ColumnMapping : IRepositoryIdConfiguration
    {
        // lets make config class not really tied into UI objects
        [XmlIgnore]
        [Browsable(false)]
        public IRepositoryIdConfiguration Parent { get; set; }

        #region Implementation of IRepositoryIdConfig
        [XmlIgnore]
        [Browsable(false)]
        int IRepositoryIdConfiguration.RepositoryId =>
                       (Parent ?? throw new System.InvalidOperationException("Parent IRepositoryIdConfig not set")).RepositoryId;
        #endregion

        [PropertySortOrder(1)]
        [DisplayName("$ExtraAttributes_LookupCombo_ColumnMappings_LookupColumnName_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_ColumnMappings_LookupColumnName_Description")]
        [TypeConverter(typeof(RepositoryFieldsConverter))]
        public string LookupColumnName { get; set; }

        [PropertySortOrder(2)]
        [DisplayName("$ExtraAttributes_LookupCombo_ColumnMappings_AttributeCommonName_DisplayName")]
        [Description("$ExtraAttributes_LookupCombo_ColumnMappings_AttributeCommonName_Description")]
        [TypeConverter(typeof(AttributeCommonNamesConverter))]
        public string AttributeCommonName { get; set; }

        public override string ToString()
        {
            // Shows "..." until both names are filled in, and "LookupColumnName =>
            // AttributeCommonName" once they are.
            if (!string.IsNullOrEmpty(LookupColumnName) && !string.IsNullOrEmpty(AttributeCommonName))
                return LookupColumnName + " => " + AttributeCommonName;

            return "...";
        }
    }
}
