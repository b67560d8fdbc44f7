/*
 * Async store contract for webhook events: creation returns the new Guid, and the others read by
 * id, list with skip/take paging, or set an event's processed flag by id.
 */
using cyroRel.Web.Hooks.Common.Models;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IEventRepository
    {
        Task<Guid> CreateEvent(WebHookEvent webHookEvent);

        Task<WebHookEvent> GetEvent(Guid id);

        Task<IEnumerable<WebHookEvent>> GetAllEvents(int skip, int take);

        Task<IEnumerable<WebHookEvent>> GetRunnableEvents();

        Task MarkEventProcessed(Guid id);

        Task MarkEventUnprocessed(Guid id);
    }
}
