/*
 * Result filter for object results carrying a RegisterResponseDTO. It clears any negotiated
 * content types and leaves only application/json, so no other formatter can be chosen. Other
 * results pass through unchanged.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace cyroRel.Web.IdentityServer
{
    /// <summary>Register answers (RegisterResponseDTO) are always written as JSON.</summary>
    public class FormatRegisterResponseAttribute : ResultFilterAttribute
    {
        public override void OnResultExecuting(ResultExecutingContext context)
        {
            if (context.Result is ObjectResult result && result.Value is RegisterResponseDTO)
            {
                result.ContentTypes.Clear();
                result.ContentTypes.Add("application/json");
            }
            base.OnResultExecuting(context);
        }
    }
}
