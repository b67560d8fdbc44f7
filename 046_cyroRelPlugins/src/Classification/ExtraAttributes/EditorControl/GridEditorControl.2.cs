/*
 * Registers the grid editor control for Grid-format extra attributes and defines the config edited
 * in a property grid: height, sequence-id, sort and group-by columns, and a column list. GetConfig
 * returns a definition's existing GridEditorControlConfig, or builds one from the comma-separated
 * FormatParam, turning each entry into a column with an optional contact field checked against
 * contactFields. The nested StringConverter subclasses supply drop-down choices: attribute names
 * whose format is not in illegalGridColumnTypes, the contact fields, and column names read from
 * the config being edited. Because they read that config each time, the choices follow whatever
 * columns it holds at that moment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl(
        nameof(ExtraAttributeFormat.Grid),
        "",
        typeof(GridEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class GridEditorControl : BaseEditorControl, IExtraAttributeRowsEditor
    {
        /// <summary>
        /// These internal properties expose the inherited hierarchy item, UI state service, event
        /// aggregator and attribute list to other types in the same assembly, reading the field on
        /// each access.
        /// </summary>
        internal HierarchyItem BaseHierarchyItem => _hierarchyItem;
        internal IUIStateService BaseUIStateInstance => _uiStateInstance;
        internal Prism.Events.IEventAggregator BaseEventAggregator => _eventAggregator;
        internal System.Collections.Generic.List<ExtraAttributeDefinition> BaseAttributes => _attributes;

        /// <summary>
        /// Formats that cannot act as a grid column; AttributeCommonNamesConverter leaves out any
        /// attribute whose Format matches one of these names.
        /// </summary>
        public static readonly string[] illegalGridColumnTypes = [
            nameof(ExtraAttributeFormat.Boolean_Toggle),
            nameof(ExtraAttributeFormat.Button),
            nameof(ExtraAttributeFormat.Grid),
            nameof(ExtraAttributeFormat.List_Radio_Vertical),
            nameof(ExtraAttributeFormat.GridButtonBar)
        ];

        /// <summary>
        /// GetConfig keeps a parsed contact field only if it appears in this array, and
        /// ContactFieldsConverter offers the array as drop-down choices in this order.
        /// </summary>
        protected static readonly string[] contactFields = [
            "",
            "DisplayName",
            "CompanyName",
            "Email",
            "WorkAddress",
            "Tel"
        ];

        public override string DisplayName => Localization.ExtraAttributes_Grid_DisplayName;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // When WPF is null this returns null instead of throwing.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // An existing grid config on the definition wins, so FormatParam is parsed only when
            // Config is absent or of another type.
            GridEditorControlConfig config = attributeDefinition.Config as GridEditorControlConfig;
            if (config != null)
            {
                return config;
            }

            // Fallback config, 160 high; its column list stays empty when FormatParam is null or
            // empty.
            config = new GridEditorControlConfig
            {
                Height = 160,
                Columns = new GridColumnCollection(),
            };

            if (!String.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                // Each comma-separated entry becomes one column. For example
                // "Name,Mail=outlookEmail" gives column Name with no contact field, and column
                // Mail, whose "outlookEmail" loses its first seven characters (the length of
                // "outlook") to leave "Email", which is in contactFields and is kept.
                foreach (string param in attributeDefinition.FormatParam.Split(','))
                {
                    string[] fieldMap = param.Split('=');
                    string commonName = fieldMap[0];
                    string contactField = String.Empty;

                    // Only an entry with exactly one '=' sets a contact field; "a=b=c" splits into
                    // three parts, so column a gets String.Empty.
                    if (fieldMap.Length == 2)
                    {
                        contactField = fieldMap[1].Substring("outlook".Length);
                        int i = Array.IndexOf(contactFields, contactField);
                        // A name that is not listed, such as "Fax" from "outlookFax", is replaced
                        // by String.Empty.
                        if (i == -1)
                        {
                            contactField = String.Empty;
                        }
                        else
                        {
                            contactField = contactFields[i];
                        }
                    }

                    // Columns keep FormatParam order; each parsed column starts visible with Width
                    // 0.
                    config.Columns.Add(new GridColumn()
                    {
                        CommonName = commonName,
                        Visible = true,
                        ContactField = contactField,
                    });
                }
            }

            return config;
        }

        /// <summary>
        /// Each control instance starts with its own GridChangeLog, which the setter lets callers
        /// replace.
        /// </summary>
        public IExtraAttributeDataAuditLog AuditLog { get; set; } = new GridChangeLog();

        /// <summary>
        /// PropertySortOrder fixes the order in which the six browsable settings are shown; the
        /// $-prefixed DisplayName and Description strings are passed as they stand.
        /// </summary>
        public class GridEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Grid_Height_DisplayName")]
            [Description("$ExtraAttributes_Grid_Height_Description")]
            public int Height { get; set; }

            /// <summary>
            /// GridColumnsConverter offers every column's CommonName, visible or not.
            /// </summary>
            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Grid_SeqIdColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_SeqIdColumn_Description")]
            [TypeConverter(typeof(GridColumnsConverter))]
            public string SeqIdColumn { get; set; }

            /// <summary>
            /// Limited to visible columns by GridVisibleColumnsConverter; starts as String.Empty
            /// rather than null.
            /// </summary>
            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_Grid_SortColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_SortColumn_Description")]
            [TypeConverter(typeof(GridVisibleColumnsConverter))]
            public string SortColumn { get; set; } = String.Empty;

            /// <summary>
            /// Hidden from the property grid and skipped by XmlSerializer, so it is not saved with
            /// the rest of the config.
            /// </summary>
            [Browsable(false)]
            [System.Xml.Serialization.XmlIgnore]
            public int SortColumnIndex { get; set; }

            /// <summary>
            /// Left unset, this holds ListSortDirection.Ascending, the enum's zero value.
            /// </summary>
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_Grid_SortDirection_DisplayName")]
            [Description("$ExtraAttributes_Grid_SortDirection_Description")]
            public ListSortDirection SortDirection { get; set; }

            [PropertySortOrder(5)]
            [DisplayName("$ExtraAttributes_Grid_Columns_DisplayName")]
            [Description("$ExtraAttributes_Grid_Columns_Description")]
            public GridColumnCollection Columns { get; set; }

            /// <summary>
            /// GridAllColumnsWithEmptyConverter puts an empty choice ahead of every column name.
            /// </summary>
            [PropertySortOrder(6)]
            [DisplayName("$ExtraAttributes_Grid_GroupByColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_GroupByColumn_Description")]
            [TypeConverter(typeof(GridAllColumnsWithEmptyConverter))]
            public string GroupByColumn { get; set; } = String.Empty;
        }

        /// <summary>
        /// ExpandableObjectConverter lets the property grid expand the list; collapsed, it shows
        /// the localized format filled with Count.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GridColumnCollection : System.Collections.Generic.List<GridColumn>
        {
            public override string ToString()
            {
                return String.Format(Localization.ExtraAttributes_Grid_Columns_List, Count);
            }
        }

        /// <summary>
        /// CommonName picks the attribute shown in the column, and ContactField ties it to a
        /// contact field. ToString labels the column in the property grid with CommonName, or with
        /// a localized placeholder when that is null or empty.
        /// </summary>
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GridColumn
        {
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Grid_GridColumn_CommonName_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_CommonName_Description")]
            [TypeConverter(typeof(AttributeCommonNamesConverter))]
            public string CommonName { get; set; } = String.Empty;

            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Grid_GridColumn_Visible_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_Visible_Description")]
            public bool Visible { get; set; } = true;

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_Grid_GridColumn_ContactField_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_ContactField_Description")]
            [TypeConverter(typeof(ContactFieldsConverter))]
            public string ContactField { get; set; } = String.Empty;

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_Grid_GridColumn_Width_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_Width_Description")]
            public int Width { get; set; }

            public override string ToString()
            {
                if (!String.IsNullOrEmpty(CommonName))
                {
                    return CommonName;
                }

                return Localization.ExtraAttributes_Grid_GridColumn_List;
            }
        }

        /// <summary>
        /// Offers, in list order, the names of attributes in _attributes whose Format is not in
        /// illegalGridColumnTypes. None of these converters overrides GetStandardValuesExclusive,
        /// so StringConverter's false holds and values outside the list can still be typed.
        /// </summary>
        public class AttributeCommonNamesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(_attributes.Where(a => !illegalGridColumnTypes.Contains(a.Format)).Select(a => a.Name).ToArray());
            }
        }

        public class ContactFieldsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new StandardValuesCollection(contactFields);
            }
        }

        /// <summary>
        /// Reads the columns from the config under edit through context.Instance; with no columns,
        /// a single empty string is the only choice.
        /// </summary>
        public class GridColumnsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                GridEditorControlConfig config = context.Instance as GridEditorControlConfig;
                if (config.Columns.Count > 0)
                {
                    return new StandardValuesCollection(config.Columns.Select(c => c.CommonName).ToArray());
                }

                return new StandardValuesCollection(new string[] { String.Empty });
            }
        }

        /// <summary>
        /// Only columns with Visible set are offered, in list order.
        /// </summary>
        public class GridVisibleColumnsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // note that the configuration could be changed but the underlying attribute values are still present
                string[] commonNames = (context?.Instance as GridEditorControlConfig)?
                    .Columns.Where(c => c.Visible).Select(c => c.CommonName).ToArray();
                return new StandardValuesCollection(commonNames);
            }
        }

        /// <summary>
        /// Builds one empty first choice followed by every column's CommonName, visible or not.
        /// </summary>
        public class GridAllColumnsWithEmptyConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // note that the configuration could be changed but the underlying attribute values are still present
                GridEditorControlConfig config = context?.Instance as GridEditorControlConfig;
                string[] defaultValues = [String.Empty];
                var columnCommonNames = config?.Columns.Select(c => c.CommonName);
                return new StandardValuesCollection(defaultValues.Concat(columnCommonNames).ToArray());
            }
        }
    }
}
