/*
 * Provides the editor-control plugin for a grid attribute. Its config lists the attributes used as
 * columns, plus height, sequence-id, sort and grouping settings. Nested string converters feed the
 * property-grid drop-downs: the column attributes come from the shared
 * ExtraAttributesStatics.Attributes list, while the sequence-id, sort and group-by pickers read
 * the Columns of the config being edited through the converter context. GetConfig returns a stored
 * config or else builds one from the legacy comma-separated FormatParam, and each control instance
 * carries its own GridChangeLog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Serialization;

using cyroRel.API.Plugins;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("Grid", "", typeof(GridEditorControlConfig))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GridEditorControl : BaseEditorControl, IExtraAttributeRowsEditor
    {
        public override string DisplayName => Localization.ExtraAttributes_Grid_DisplayName;

        /// <summary>
        /// Formats that may not be chosen as grid columns; the column converter excludes attributes
        /// whose format exactly matches one of these names.
        /// </summary>
        public static readonly string[] illegalGridColumnTypes = new string[] {
            ExtraAttributeFormat.Boolean_Toggle.ToString(),
            ExtraAttributeFormat.Button.ToString(),
            ExtraAttributeFormat.Grid.ToString(),
            ExtraAttributeFormat.List_Radio_Vertical.ToString(),
            ExtraAttributeFormat.GridButtonBar.ToString()
        };
        /// <summary>
        /// Accepted contact mappings. The empty first entry means no mapping and is also what
        /// unrecognized FormatParam values collapse to.
        /// </summary>
        protected static readonly string[] contactFields = new string[] { "", "DisplayName", "CompanyName", "Email", "WorkAddress", "Tel" };

        [Obsolete("This class uses ExtraAttributesStatics")]
        public class AttributeCommonNamesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Offers every attribute name whose format is not in illegalGridColumnTypes; a
                // null attribute list yields no choices.
                return new TypeConverter.StandardValuesCollection((ExtraAttributesStatics.Attributes ?? new List<ExtraAttributeDefinition>()).Where(a => !illegalGridColumnTypes.Contains(a.Format)).Select(a => a.Name).ToArray());
            }
        }

        public class ContactFieldsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return new TypeConverter.StandardValuesCollection(contactFields);
            }
        }

        public class GridColumnsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Needs the converter to be called on a GridEditorControlConfig with at least one
                // column; otherwise it returns a single empty choice rather than an empty list.
                if ((context?.Instance as GridEditorControlConfig)?.Columns?.Count > 0)
                {
                    return new TypeConverter.StandardValuesCollection((context.Instance as GridEditorControlConfig).Columns.Select(c => c.CommonName).ToArray());
                }

                return new TypeConverter.StandardValuesCollection(new[] { string.Empty });
            }
        }

        public class GridVisibleColumnsConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Offers only columns marked Visible, so hidden columns are not listed for
                // sorting; a missing context, config or column list gives an empty list.
                return new TypeConverter.StandardValuesCollection((context?.Instance as GridEditorControlConfig)?.Columns?.Where(c => c.Visible)?.Select(c => c.CommonName)?.ToArray() ?? Array.Empty<string>());
            }
        }

        public class GridAllColumnsWithEmptyConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var emptyValueEntry = new[] { string.Empty };

                var allItems = (context?.Instance as GridEditorControlConfig)?.Columns?.Select(c => c.CommonName) ?? Array.Empty<string>();

                // The empty entry comes first so grouping can be switched off; columns A and B
                // give "", A, B.
                return new TypeConverter.StandardValuesCollection(emptyValueEntry.Concat(allItems).ToArray());
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GridColumnCollection : List<GridColumn>
        {
            public override string ToString()
            {
                // Shows the column count in the property grid instead of the type name.
                return string.Format(Localization.ExtraAttributes_Grid_Columns_List, this.Count);
            }
        }

        [TypeConverter(typeof(ExpandableObjectConverter))]
        public class GridColumn
        {
            [DisplayName("$ExtraAttributes_Grid_GridColumn_CommonName_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_CommonName_Description")]
            [PropertySortOrder(1)]
            [TypeConverter(typeof(AttributeCommonNamesConverter))]
            public string CommonName { get; set; } = string.Empty;

            [DisplayName("$ExtraAttributes_Grid_GridColumn_Visible_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_Visible_Description")]
            [PropertySortOrder(2)]
            public bool Visible { get; set; } = true;

            [DisplayName("$ExtraAttributes_Grid_GridColumn_ContactField_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_ContactField_Description")]
            [PropertySortOrder(3)]
            [TypeConverter(typeof(ContactFieldsConverter))]
            public string ContactField { get; set; } = string.Empty;

            [DisplayName("$ExtraAttributes_Grid_GridColumn_Width_DisplayName")]
            [Description("$ExtraAttributes_Grid_GridColumn_Width_Description")]
            [PropertySortOrder(4)]
            public int Width { get; set; }

            public override string ToString()
            {
                // Falls back to a localized placeholder while the column has no common name.
                if (!string.IsNullOrEmpty(CommonName))
                {
                    return CommonName;
                }

                return Localization.ExtraAttributes_Grid_GridColumn_List;
            }
        }

        /// <summary>
        /// Each control instance starts with its own log; with NonShared creation, MEF builds a new
        /// control for each import, so logs are not shared.
        /// </summary>
        public IExtraAttributeDataAuditLog? AuditLog { get; set; } = new GridChangeLog();

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is null.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is GridEditorControlConfig gridEditorControlConfig)
            {
                return gridEditorControlConfig;
            }

            // Fallback for definitions without a GridEditorControlConfig: height 160 and an empty
            // column list, filled below from FormatParam.
            gridEditorControlConfig = new GridEditorControlConfig
            {
                Height = 160,
                Columns = new GridColumnCollection()
            };

            if (!string.IsNullOrEmpty(attributeDefinition.FormatParam))
            {
                // Each comma-separated part becomes one visible column, so
                // "Name,Mail=outlookEmail" gives Name with no contact field and Mail mapped to
                // Email.
                foreach (var par in attributeDefinition.FormatParam?.Split(',') ?? Array.Empty<string>())
                {
                    var tmpArr = par.Split('=');
                    var parName = tmpArr[0];
                    var field = string.Empty;
                    // Only a part with exactly one "=" gets a contact field; "A" or "A=b=c" keep
                    // it empty. The first seven characters of the value are dropped without
                    // checking that they spell outlook. A shorter value becomes a character absent
                    // from contactFields, so it ends up in the ignore branch below.
                    if (tmpArr.Length == 2) //Was specified..
                    {
                        // Remove "outlook" from value..
                        field = tmpArr[1].Length >= "outlook".Length ? tmpArr[1].Substring("outlook".Length) : "\u0001";
                        // "outlookTel" becomes "Tel", found at index 5 and kept; "outlookFax"
                        // becomes "Fax", not found, and is cleared; exactly "outlook" becomes "",
                        // which matches the empty first entry.
                        var idx = Array.IndexOf(contactFields, field);
                        if (idx == -1) //Misspelled or undefined, ignore..
                        {
                            field = string.Empty;
                        }
                        else
                        {
                            field = contactFields[idx];
                        }
                    }

                    // Columns keep FormatParam order, and names are not trimmed, so " Name" and
                    // "Name" are different columns.
                    gridEditorControlConfig.Columns.Add(new GridColumn
                    {
                        CommonName = parName,
                        Visible = true,
                        ContactField = field
                    });
                }
            }

            return gridEditorControlConfig;
        }

        public class GridEditorControlConfig : ExtraAttributeConfigBase
        {
            /// <summary>
            /// Gets 160 only in GetConfig's fallback; a config created directly starts at 0.
            /// </summary>
            [PropertySortOrder(1)]
            [DisplayName("$ExtraAttributes_Grid_Height_DisplayName")]
            [Description("$ExtraAttributes_Grid_Height_Description")]
            public int Height { get; set; }

            /// <summary>
            /// Has no initializer, so it is null until chosen; its drop-down lists all columns,
            /// visible or not.
            /// </summary>
            [PropertySortOrder(2)]
            [DisplayName("$ExtraAttributes_Grid_SeqIdColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_SeqIdColumn_Description")]
            [TypeConverter(typeof(GridColumnsConverter))]
            public string SeqIdColumn { get; set; }

            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_Grid_SortColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_SortColumn_Description")]
            [TypeConverter(typeof(GridVisibleColumnsConverter))]
            public string SortColumn { get; set; } = string.Empty;

            /// <summary>
            /// Runtime-only value, excluded from XML and hidden from the property grid.
            /// </summary>
            [Browsable(false)]
            [XmlIgnore]
            public int SortColumnIndex { get; set; }

            /// <summary>
            /// Defaults to Ascending, the enum's zero value.
            /// </summary>
            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_Grid_SortDirection_DisplayName")]
            [Description("$ExtraAttributes_Grid_SortDirection_Description")]
            public ListSortDirection SortDirection { get; set; }

            /// <summary>
            /// Has no initializer, so it is null on a config created directly; GetConfig's fallback
            /// always sets an empty collection.
            /// </summary>
            [PropertySortOrder(5)]
            [DisplayName("$ExtraAttributes_Grid_Columns_DisplayName")]
            [Description("$ExtraAttributes_Grid_Columns_Description")]
            public GridColumnCollection Columns { get; set; }

            [PropertySortOrder(6)]
            [DisplayName("$ExtraAttributes_Grid_GroupByColumn_DisplayName")]
            [Description("$ExtraAttributes_Grid_GroupByColumn_Description")]
            [TypeConverter(typeof(GridAllColumnsWithEmptyConverter))]
            public string GroupByColumn { get; set; } = string.Empty;
        }
    }
}
