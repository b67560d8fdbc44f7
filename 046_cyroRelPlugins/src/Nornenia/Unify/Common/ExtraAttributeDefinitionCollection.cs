// Added for the build: two types of the extra-attributes configuration model, declared nowhere.
// - ExtraAttributeDefinitionCollection: the XML root under which Config serializes its attribute
//   list ("Attributes" entry of the plug-in config) and ConfigParser reads it back. The definitions are
//   the root's direct children: ConfigParser's fallback reads each child of the root as one definition.
// - ExtraAttributeNOCONFIG: the config object of editors without settings (Boolean, Email); the
//   config window hides the Config property for it.
namespace Nornenia.Unify.Common
{
    [Serializable]
    public class ExtraAttributeDefinitionCollection
    {
        [System.Xml.Serialization.XmlElement("ExtraAttributeDefinition")]
        public List<ExtraAttributeDefinition> Attributes { get; set; } = new List<ExtraAttributeDefinition>();
    }
}
