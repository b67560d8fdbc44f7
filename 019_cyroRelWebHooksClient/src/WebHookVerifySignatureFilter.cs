using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Primitives;

namespace cyroRel.Web.Hooks.Client
{
    // This class extends ActionFilterAttribute to do signature validation
    // on any Controller marked with this attribute.
    // This is recommended usage if you don't have any other filters that
    // want to use HTTP Body (Request or Response).
    // This is more performant than a Middleware that intercepts all requests.
    // This is less efficient from a buffering perspective on Response, so
    // if you use response filter, then you might want do your own as follows.
    // https://github.com/projectkudu/WebHooks/blob/kudu/src/Microsoft.AspNet.WebHooks.Config/Properties/DefaultFilterConfig.cs
    public class WebHookVerifySignatureFilter : Attribute, IAsyncResourceFilter
    {
        private readonly string _secret;
        public WebHookVerifySignatureFilter(string secret)
        {
            _secret = secret;
        }

        /// <summary>
        /// Runs as a resource filter, before model binding, so the signature is checked before the
        /// binder reads the body.
        /// </summary>
        public async Task OnResourceExecutionAsync(ResourceExecutingContext context, ResourceExecutionDelegate next)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (next == null)
            {
                throw new ArgumentNullException(nameof(next));
            }


            // Non-POST requests are treated as invalid; non-HTTPS requests and a missing or
            // repeated signature header make IsValid throw.
            if (await VerifySignature.IsValid(context.HttpContext.Request, _secret))
            { 
                // signature validated
                await next();
            }
            else
            {
                // Invalid signatures surface as an exception rather than a 401 result, so the
                // host's exception handling decides the response.
                throw new ArgumentException("WebHook receiver received invalid signature");
            }
        }
    }
}
