/*
 * Selects form enrichers by type and runs them as a pipeline over a form result. OfTypes narrows
 * the set first. Enrich then awaits the enrichers one at a time in ascending Priority, and hands
 * each one the form returned by the previous one, so later enrichers see earlier changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Enricher;

public static class IFormEnricherExtensions
{
    public static IEnumerable<IFormEnricher> OfTypes(this IEnumerable<IFormEnricher> formEnrichers, params IEnumerable<FormEnricherType> formTypes)
    {
        if(formEnrichers == null) return null;

        // An enricher passes when any requested type is None, which matches everything, when it
        // equals the enricher's own Type, or when the enricher's Type is Any. An empty type list
        // lets nothing through.
        return formEnrichers.Where(s => formTypes.Any(type => type == FormEnricherType.None || s.Type == type || s.Type == FormEnricherType.Any));
    }

    public static async Task<IFormResultDTO> Enrich(this IEnumerable<IFormEnricher> formEnrichers, 
                                                IFormResultDTO form, 
                                                IDictionary<string, object> context, 
                                                CancellationToken cancellationToken = default)
    {
        // A null enricher sequence returns the form unchanged rather than throwing.
        if(formEnrichers == null) return form;

        // OrderBy is a stable sort, so enrichers with equal Priority keep their input order.
        foreach(var formEnricher in formEnrichers.OrderBy(a => a.Priority))
        {
            form = await formEnricher.Enrich(form, context, cancellationToken);
        }
        
        return form;
    }
}
