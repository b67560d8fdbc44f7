/*
 * Initialize receives the provider and UI state service; GetTargets returns suggestion targets
 * asynchronously from a source property dictionary, and the token can cancel it.
 */
using Prism.Events;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API.Plugins
{
  public interface IArchiveSuggestion
  {
    double ScoreWeight { get; }
    void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance);
    Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken);
  }
}
