using System;
using cyroRel.API;
using cyroRel.Common.DocTemplates;

namespace cyroRel.Plugins.CommandAction.DocTemplates;

/// <summary>
/// Auto Id generator factory
/// </summary>
public class AutoIdGeneratorFactory : IAutoIdGeneratorFactory
{
  /// <summary>
  /// Handed to every generator this factory creates, so they all share the same provider.
  /// </summary>
  private readonly IHierarchyProvider _hierarchyProvider;

  /// <summary>
  /// Initializes a new instance of the <see cref="AutoIdGeneratorFactory"/> class.
  /// </summary>
  /// <param name="hierarchyProvider">The hierarchy provider.</param>
  /// <exception cref="ArgumentNullException">if hierarchyProvider is null</exception>
  public AutoIdGeneratorFactory(IHierarchyProvider hierarchyProvider)
  {
    _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
  }

  /// <summary>
  /// Creates a new <see cref="IAutoIdGenerator" />  configured with the default settings!
  /// </summary>
  /// <returns>A new auto Id generator instance.</returns>
  public IAutoIdGenerator Create()
  {
    // The generator is created empty; callers must await Initialize before HasValue can be true.
    return new AutoIdGenerator(_hierarchyProvider);
  }
}
