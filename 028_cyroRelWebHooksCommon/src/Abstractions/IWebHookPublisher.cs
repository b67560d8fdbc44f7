/*
 * Publish takes a webhook name and an untyped data object, asynchronously.
 */
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookPublisher
    {
        Task Publish(string webHookName, object data);
    }
}
