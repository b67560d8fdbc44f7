namespace Nornenia.Unify.Common
{
    /// <summary>
    /// The XML root under which Config serializes its attribute list ("Attributes" entry of the plug-in config) and
    /// ConfigParser reads it back. The definitions are the root's direct children: ConfigParser's fallback reads each
    /// child of the root as one definition.
    /// </summary>
    [Serializable]
    public class ExtraAttributeDefinitionCollection
    {
        [System.Xml.Serialization.XmlElement("ExtraAttributeDefinition")]
        public List<ExtraAttributeDefinition> Attributes { get; set; } = new List<ExtraAttributeDefinition>();
    }
}
