/*
 * Holds a name and a description for a command action, and formats both as text in ToString.
 */
namespace cyroRel.Plugins.Classification.AttributeFlow
{
    using System.Xml.Serialization;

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
