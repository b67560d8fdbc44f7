/*
 * Provides the editor-control plugin for a grid button bar. Its config names the grid the bar
 * drives, which buttons to show, and an optional add-link attribute. Two nested converters fill
 * the property-grid drop-downs from the shared ExtraAttributesStatics.Attributes list, which is
 * read afresh on each request, so an unset list just yields an empty drop-down. GetConfig never
 * reads FormatParam, so a definition without this config type gets all defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;

using cyroRel.API.Plugins;

using Nornenia.Unify.Common;

using static cyroRel.API.Plugins.IExtraAttributeEditorControl;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportExtraAttributeEditorControl("GridButtonBar", "", typeof(GridButtonBarEditorControlConfig))]
    public class GridButtonBarEditorControl : BaseEditorControl
    {
        public override string DisplayName => Localization.ExtraAttributes_GridButtonBar_DisplayName;

        [Obsolete("This class uses ExtraAttributesStatics.Attributes")]
        public class GridCommonNamesConverter : StringConverter
        {
            /// <summary>
            /// Only standard-values support is overridden. StringConverter leaves the list
            /// non-exclusive, so a user can still type a name that is not offered.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Lists the names of attributes whose format matches Grid by EqualsCommonName; a
                // null attribute list gives an empty drop-down.
                return new TypeConverter.StandardValuesCollection((ExtraAttributesStatics.Attributes ?? new List<ExtraAttributeDefinition>()).Where(a => a.Format.EqualsCommonName(ExtraAttributeFormat.Grid.ToString())).Select(a => a.Name).ToArray());
            }
        }

        [Obsolete("This class needs ExtraAttributesStatics.Attributes")]
        public class AttributeCommonNamesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Only attributes formatted as GridButtonBarAddLink are offered.
                var returnList = (ExtraAttributesStatics.Attributes ?? new List<ExtraAttributeDefinition>()).Where(a => a.Format.EqualsCommonName(ExtraAttributeFormat.GridButtonBarAddLink.ToString())).Select(a => a.Name).ToList();
                // The empty first entry lets the add link be left unset.
                returnList.Insert(0, "");
                return new TypeConverter.StandardValuesCollection(returnList);
            }
        }

        public override object? GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
        {
            // Returns null when WPF is null.
            return WPF?.GetFactoryControl(attributeDefinition);
        }

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            // A missing config, or one of another type, is replaced by a fresh instance with
            // default settings.
            return attributeDefinition.Config as GridButtonBarEditorControlConfig ?? new GridButtonBarEditorControlConfig();
        }

        public class GridButtonBarEditorControlConfig : ExtraAttributeConfigBase
        {
            /// <summary>
            /// Starts as an empty string rather than null.
            /// </summary>
            [DisplayName("$ExtraAttributes_GridButtonBar_GridCommonName_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_GridCommonName_Description")]
            [PropertySortOrder(1)]
            [TypeConverter(typeof(GridCommonNamesConverter))]
            public string GridCommonName { get; set; } = string.Empty;

            /// <summary>
            /// Clear, Add and Delete default to shown; Export and Email default to hidden, because
            /// bool defaults to false.
            /// </summary>
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowClear_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowClear_Description")]
            [PropertySortOrder(3)]
            public bool ShowClear { get; set; } = true;

            [DisplayName("$ExtraAttributes_GridButtonBar_ShowAdd_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowAdd_Description")]
            [PropertySortOrder(4)]
            public bool ShowAdd { get; set; } = true;

            /// <summary>
            /// Has no initializer, so it stays null until chosen; picking the empty drop-down entry
            /// stores an empty string instead.
            /// </summary>
            [DisplayName("$ExtraAttributes_GridButtonBar_AddLinkedAttributeName_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_AddLinkedAttributeName_Description")]
            [PropertySortOrder(5)]
            [TypeConverter(typeof(AttributeCommonNamesConverter))]
            public string AddLinkedAttributeName { get; set; }

            [DisplayName("$ExtraAttributes_GridButtonBar_ShowDelete_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowDelete_Description")]
            [PropertySortOrder(6)]
            public bool ShowDelete { get; set; } = true;

            [DisplayName("$ExtraAttributes_GridButtonBar_ShowExport_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowExport_Description")]
            [PropertySortOrder(7)]
            public bool ShowExport { get; set; }

            [DisplayName("$ExtraAttributes_GridButtonBar_ShowEmail_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowEmail_Description")]
            [PropertySortOrder(8)]
            public bool ShowEmail { get; set; }
        }
    }
}
