/*
 * The WPF counterpart only builds the factory control for an attribute definition.
 */
using cyroRel.API.Plugins.Classification.ExtraAttributes;
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
  public interface IExtraAttributeEditorWpf
  {
    object GetFactoryControl(ExtraAttributeDefinition attributeDefinition);
  }
}
