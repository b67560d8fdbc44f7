/*
 * An extra attribute editor is initialized with a shared IInitializeScope, then builds a factory
 * control, applies defaults and returns configuration for an attribute definition.
 */
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
  public interface IExtraAttributeEditor
  {
    string DisplayName { get; }
    void Initialize(IInitializeScope scope);
    object GetFactoryControl(ExtraAttributeDefinition attributeDefinition);
    void ApplyDefaultValue(ExtraAttributeDefinition attributeDefinition);
    ExtraAttributeConfigBase GetConfig(ExtraAttributeDefinition attributeDefinition);
  }

}
