using System.Collections.Generic;
using System.Security.Principal;

using cyroRel.API.Plugins;

namespace cyroRel.API;

/// <summary>
/// Basic implementation of IUIStateService interface.
/// </summary>
public class UIStateServiceBasic : IUIStateService
{
  /// <inheritdoc cref="IUIStateService.PluginManagerInstance"/>
  public PluginManager PluginManagerInstance { get; }

  /// <inheritdoc cref="IUIStateService.SelectedHierarchySiteType"/>
  public Nornenia.Unify.Common.HierarchySiteType SelectedHierarchySiteType { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedHierarchyElementStringItemUri"/>
  public string SelectedHierarchyElementStringItemUri { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedHierarchyElementItemURI"/>
  public Nornenia.Unify.CommonItemURI.ItemURI SelectedHierarchyElementItemURI { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedHierarchyElement"/>
  public Nornenia.Unify.Common.HierarchyElement SelectedHierarchyElement { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedElementFormat"/>
  public Nornenia.Unify.Common.ElementFormat SelectedElementFormat { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedHierarchyElements"/>
  public LazyHierarchyElement[] SelectedHierarchyElements { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedDocumentsItemUris"/>
  public List<string> SelectedDocumentsItemUris { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedDocuments"/>
  public List<Nornenia.Unify.Common.HierarchyDocument> SelectedDocuments { get; set; }

  /// <inheritdoc cref="IUIStateService.SelectedDocumentFormat"/>
  public Nornenia.Unify.Common.ElementFormat SelectedDocumentFormat { get; set; }

  /// <summary>
  /// Initializes a new instance of the <see cref="UIStateServiceBasic"/> class.
  /// </summary>
  public UIStateServiceBasic()
  {
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="UIStateServiceBasic"/> class.
  /// </summary>
  /// <param name="instance">The plugin manager instance.</param>
  public UIStateServiceBasic(PluginManager instance)
  {
    // Only this constructor sets PluginManagerInstance, and the property has no setter, so an
    // instance built with the parameterless constructor keeps a null plugin manager for its whole
    // lifetime. Every selection property starts null (or at the enum's default for the format and
    // site type) until a caller assigns it, and nothing here keeps the item URI strings, parsed
    // URIs and element objects in step with one another.
    PluginManagerInstance = instance;
  }
}
