/*
 * Holds a command action's name and description for display and selection, with a readable
 * ToString for debugging.
 */
namespace cyroRel.Plugins.Classification.AttributeFlow
{
    public class CommandActionVisual
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public override string ToString()
        {
            return $"{nameof(CommandActionVisual)}({Name}: {Description})";
        }
    }
}
