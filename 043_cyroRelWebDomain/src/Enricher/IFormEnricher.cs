/*
 * An async step that takes a form and a context dictionary and returns an enriched form. Type
 * states which forms it applies to, and Priority ranks it among other enrichers.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Enricher;

public interface IFormEnricher
{
    FormEnricherType Type { get; }

    int Priority { get; }

    Task<IFormResultDTO> Enrich(IFormResultDTO form, IDictionary<string, object> context, CancellationToken cancellationToken = default);
}
