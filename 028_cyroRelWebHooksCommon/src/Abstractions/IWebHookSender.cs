/*
 * Single async operation that sends one webhook from a WebHookSenderArgs bundle.
 */
using cyroRel.Web.Hooks.Common.Models;
using System.Threading.Tasks;

namespace cyroRel.Web.Hooks.Common.Abstractions
{
    public interface IWebHookSender
    {
        Task SendWebHookAsync(WebHookSenderArgs webHookSenderArgs);
    }
}
