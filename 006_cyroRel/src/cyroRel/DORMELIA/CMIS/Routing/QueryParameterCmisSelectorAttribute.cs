namespace cyroRel.DORMELIA.CMIS.Routing
{
    using System;
    using Microsoft.AspNetCore.Http;
    using Microsoft.AspNetCore.Mvc.ActionConstraints;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Primitives;

    /// <summary>
    /// An action constraint for matching "cmisselector" querywith optional fallback if nothing found.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class QueryParameterCmisSelectorAttribute : Attribute, IActionConstraint
    {
        private readonly string cmisselector;
        private readonly string? fallbackParameter;

        /// <summary>Initializes a new instance of the <see cref="QueryParameterCmisSelectorAttribute"/> class.</summary>
        /// <param name="cmisSelector">cmisselector</param>
        /// <param name="fallbackParameter">Fallback in case "cmisselector" is missing</param>
        public QueryParameterCmisSelectorAttribute(Common.CmisSelector cmisSelector, string? fallbackParameter = null)
        {
            this.cmisselector = cmisSelector.ToString();
            this.fallbackParameter = fallbackParameter;
        }

        /// <summary>A further cmisselector value that selects this action as well.</summary>
        public string? AddName { get; set; }

        /// <inheritdoc/>
        public bool Accept(ActionConstraintContext context)
        {
            if(context == null)
            {
                return false;
            }

            HttpRequest request = context.RouteContext.HttpContext.Request;

            // A present cmisselector decides alone: exactly one value equal to the enum name,
            // ignoring case, and the fallback is never consulted.
            if(request.Query.TryGetValue("cmisselector", out StringValues selectors))
            {
                return selectors.Count == 1 && (string.Equals(selectors[0], this.cmisselector, StringComparison.OrdinalIgnoreCase) || (AddName != null && string.Equals(selectors[0], AddName, StringComparison.OrdinalIgnoreCase)));
            }

            // A form post carrying cmisaction belongs to the action constraint, so the fallback
            // must not claim it.
            if (request.HasFormContentType && request.Form.ContainsKey("cmisaction"))
            {
                return false;
            }

            // Without cmisselector, the action matches only when the configured fallback query key
            // exists; with no fallback it never matches.
            if (this.fallbackParameter != null)
            {
                if(request.Query.ContainsKey(this.fallbackParameter))
                {
                    return true;
                }
            }

            return false;
        }

        /// <inheritdoc/>
        public int Order => 0;
    }
}
