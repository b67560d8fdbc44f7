/*
 * Supplies the types that let the extra-attribute plugins run outside their desktop UI. An
 * editor-control subclass has no visual factory, a lookup-value type has a compact JSON shape, and
 * FakeUiState carries the selection that ExtraAttributesPluginHelper builds and passes to plugins.
 * FakeUiState only stores values and has no behavior of its own.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;

namespace cyroRel.Web.EnterpriseServices.Helpers;

public class FakeBaseEditorControl : BaseEditorControl
{
    public override string DisplayName => "FakeBaseEditorControl";

    public override object GetFactoryControl(ExtraAttributeDefinition attributeDefinition)
    {
        // No visual control is created; callers get null.
        return null;
    }
    /// <summary>
    /// Hides the base method behind a public one so the read-only check can be called directly with
    /// a definition.
    /// </summary>
    public new bool IsReadonly(ExtraAttributeDefinition attributeDefinition)
    {
        return base.IsReadonly(attributeDefinition);
    }
    public new bool IsRequired(ExtraAttributeDefinition attributeDefinition)
    {
        return base.IsRequired(attributeDefinition);
    }
    /// <summary>
    /// Clears the image utilities stored in a static field shared by all editor controls, not just
    /// this instance.
    /// </summary>
    public static new void resetImageUtils()
    {
        BaseEditorControl._imageUtils = null;
    }

}
/// <summary>
/// Serialized with the short keys "T" and "K". When K is null it is left out of the JSON entirely.
/// </summary>
public class LookupValue
{
    [JsonProperty(PropertyName = "T")]
    public string T { get; set; }

    [JsonProperty(PropertyName = "K", NullValueHandling = NullValueHandling.Ignore)]
    public object K { get; set; }
}

/// <summary>
///     Fake implementation of IUIStateService for ExtraAttributes plugin helper usage.
/// </summary>
[ExcludeFromCodeCoverage]
public class FakeUiState : IUIStateService
{
    public PluginManager PluginManagerInstance { get; set; }

    public ElementFormat SelectedDocumentFormat { get; set; }

    /// <summary>
    ///     List of hierarchy documents
    /// </summary>
    public List<HierarchyDocument> SelectedDocuments { get; set; }

    public List<string> SelectedDocumentsItemUris { get; set; }

    public ElementFormat SelectedElementFormat { get; set; }

    public HierarchyElement SelectedHierarchyElement { get; set; }

    public ItemURI SelectedHierarchyElementItemURI { get; set; }

    public string SelectedHierarchyElementStringItemUri { get; set; }

    public HierarchySiteType SelectedHierarchySiteType { get; set; }

    public LazyHierarchyElement[] SelectedHierarchyElements { get; set; }
}
