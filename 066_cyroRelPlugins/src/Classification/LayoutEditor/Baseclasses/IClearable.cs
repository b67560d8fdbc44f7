/*
 * Declares an internal contract with one parameterless Reset method returning nothing.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses;

internal interface IClearable
{
    void Reset();
}
