/*
 * Lists the control kinds the layout editor distinguishes, as a plain enum with no explicit
 * values.
 */
using cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;
using cyroRel.Plugins.Classification.LayoutEditor.Node;
using cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;

namespace cyroRel.Plugins.Classification.LayoutEditor;

/// <summary>
/// Members are numbered from zero in declaration order, so reordering or inserting members changes
/// any stored numeric value.
/// </summary>
public enum DesignerControlType
{
    List_Radio_Horizontal,
    LinkControl,
    ComboboxControl,
    CheckboxControl,
    DatePickerControl,
    GridControl,
    GroupboxControl,
    HeadingControl,
    ListBoxNode,
    SliderControl,
    RadioControl,
    TextboxControl,
    TabControl
}
