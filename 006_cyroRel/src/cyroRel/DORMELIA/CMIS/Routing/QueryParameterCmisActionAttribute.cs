/*
 * Restricts an action to form posts whose form field "cmisaction" holds exactly one value equal,
 * ignoring case, to the enum name given to the attribute. Any other request is rejected, so a
 * different action can match it.
 */
namespace cyroRel.DORMELIA.CMIS.Routing
{
    using System;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc.ActionConstraints;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Primitives;

    /// <summary>
    /// An action constraint for matching "cmisaction" for POST form-data / body-bind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class QueryParameterCmisActionAttribute : Attribute, IActionConstraint
    {
        private readonly string cmisaction;

        /// <summary>Initializes a new instance of the <see cref="QueryParameterCmisActionAttribute"/> class.</summary>
        /// <param name="cmisAction">cmisaction</param>
        public QueryParameterCmisActionAttribute(Common.CmisAction cmisAction)
        {
            // The enum member name is stored, so the form value must spell that name.
            this.cmisaction = cmisAction.ToString();
        }

        /// <inheritdoc/>
        public bool Accept(ActionConstraintContext context)
        {
            // A missing context or HTTP context rejects the request instead of throwing.
            if(context?.RouteContext?.HttpContext == null)
            {
                return false;
            }

            HttpRequest request = context.RouteContext.HttpContext.Request;

            // Checked before Form is touched, because reading Form on a non-form request throws in
            // ASP.NET Core.
            if(!request.HasFormContentType)
            {
                return false;
            }

            // A repeated cmisaction field gives two values and fails the count check.
            if(request.Form.TryGetValue("cmisaction", out StringValues actions)
                && actions.Count == 1 && string.Equals(actions[0], this.cmisaction, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc/>
        public int Order => 1;
    }
}
