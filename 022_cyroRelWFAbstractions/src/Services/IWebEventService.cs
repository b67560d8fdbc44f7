/*
 * Triggers a named web event carrying data of any type, using a WebEventsConfig.
 */
using cyroRel.WF.Abstractions.Config;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IWebEventService
    {
        public Task Trigger<T>(WebEventsConfig config, string eventName, T data);
    }
}
