/*
 * Job contract, run asynchronously with one WebHookSenderArgs per Execute call.
 */
using cyroRel.Web.Hooks.Common.Models;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookSenderJob
    {
        Task Execute(WebHookSenderArgs args);
    }
}
