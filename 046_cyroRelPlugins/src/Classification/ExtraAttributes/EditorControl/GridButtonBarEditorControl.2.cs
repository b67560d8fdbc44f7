/*
 * Provides the "GridButtonBar" editor control, whose settings name the grid attribute it works on.
 * The settings also choose which buttons (clear, add, delete, export, email) are shown and which
 * add-link attribute goes with the add button. Both dropdown converters read
 * BaseEditorControl._attributes through the type name, so they use that one shared list and not a
 * particular control instance. Each converter keeps only the attributes whose Format matches its
 * ExtraAttributeFormat name, ignoring case. Internal accessors expose the base hierarchy item and
 * attribute list to other code in the assembly.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    [ExportExtraAttributeEditorControl("GridButtonBar", "", new[] { typeof(GridButtonBarEditorControlConfig) })]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class GridButtonBarEditorControl : BaseEditorControl
    {
        // Internal pass-through so code elsewhere in the assembly can read the base class's
        // protected state.
        internal HierarchyItem BaseHierarchyItem => _hierarchyItem;
        internal List<ExtraAttributeDefinition> BaseAttributes => _attributes;
        public override string DisplayName => Localization.ExtraAttributes_GridButtonBar_DisplayName;

        public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition) => WPF?.GetFactoryControl(attributeDefinition);

        public override ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition)
        {
            if (attributeDefinition.Config is GridButtonBarEditorControlConfig config)
                return config;
            return new GridButtonBarEditorControlConfig();
        }

        public class GridButtonBarEditorControlConfig : ExtraAttributeConfigBase
        {
            [PropertySortOrder(1)]
            [TypeConverter(typeof(GridCommonNamesConverter))]
            [DisplayName("$ExtraAttributes_GridButtonBar_GridCommonName_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_GridCommonName_Description")]
            public string GridCommonName { get; set; } = string.Empty;

            /// <summary>
            /// Clear, Add and Delete default to shown, while Export and Email default to hidden.
            /// </summary>
            [PropertySortOrder(3)]
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowClear_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowClear_Description")]
            public bool ShowClear { get; set; } = true;

            [PropertySortOrder(4)]
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowAdd_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowAdd_Description")]
            public bool ShowAdd { get; set; } = true;

            [PropertySortOrder(5)]
            [TypeConverter(typeof(AttributeCommonNamesConverter))]
            [DisplayName("$ExtraAttributes_GridButtonBar_AddLinkedAttributeName_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_AddLinkedAttributeName_Description")]
            public string AddLinkedAttributeName { get; set; }

            [PropertySortOrder(6)]
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowDelete_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowDelete_Description")]
            public bool ShowDelete { get; set; } = true;
            [PropertySortOrder(7)]
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowExport_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowExport_Description")]
            public bool ShowExport { get; set; } = false;
            [PropertySortOrder(8)]
            [DisplayName("$ExtraAttributes_GridButtonBar_ShowEmail_DisplayName")]
            [Description("$ExtraAttributes_GridButtonBar_ShowEmail_Description")]
            public bool ShowEmail { get; set; } = false;
        }

        public class GridCommonNamesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // The match is case-insensitive against the enum name, so a Format of "grid" or
                // "GRID" both count as Grid; an empty attribute list gives an empty dropdown.
                return new StandardValuesCollection(BaseEditorControl._attributes.Where(a => a.Format.Equals(ExtraAttributeFormat.Grid.ToString(), StringComparison.InvariantCultureIgnoreCase)).Select(a => a.Name).ToArray());
            }
        }

        public class AttributeCommonNamesConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                // Only attributes formatted as GridButtonBarAddLink can be linked to the add
                // button.
                var commonNames = BaseEditorControl._attributes.Where(a => a.Format.Equals(ExtraAttributeFormat.GridButtonBarAddLink.ToString(), StringComparison.InvariantCultureIgnoreCase)).Select(a => a.Name).ToList();
                // The empty first entry lets the user select no linked attribute; for attributes A
                // (GridButtonBarAddLink) and B (Grid) the list is ["", "A"].
                commonNames.Insert(0, "");
                return new StandardValuesCollection(commonNames);
            }
        }
    }
}
