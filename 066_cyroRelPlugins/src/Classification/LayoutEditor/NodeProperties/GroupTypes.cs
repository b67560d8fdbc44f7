/*
 * Lists grouping kinds, numbered implicitly from zero in declaration order.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.NodeProperties;

public enum GroupTypes
{
    groupbox,
    expander,
    clear,
    Tab,
    TabItem
}
