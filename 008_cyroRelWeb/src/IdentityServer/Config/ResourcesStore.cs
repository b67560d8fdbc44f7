namespace cyroRel.Web.IdentityServer.Config
{
    using System.Collections.Generic;
    using IdentityServer4.Models;
    using IdentityResources = IdentityServer4.Models.IdentityResources;

    /// <summary>
    /// The cyroRel resources. The Resources store tells the identity server the API resources and scopes.
    /// </summary>
    public class ResourcesStore
    {
        /// <summary>
        /// Gets the api scopes.
        /// </summary>
        /// <returns>A list of api scopes.</returns>
        public static IEnumerable<ApiScope> GetApiScopes()
        {
            return new[]
                   {
                       new ApiScope("cyroRel.Web.API"),
                       new ApiScope("cyroRel.Core.API"),
                       new ApiScope("cyroRel.Core.AdminAPI"),
                       new ApiScope("cyroRel.Docs")
                   };
        }

        /// <summary>
        /// Gets the api resources.
        /// </summary>
        /// <returns>A list of api resources.</returns>
        public static IEnumerable<ApiResource> GetApiResources()
        {
            return new[]
                   {
                       new ApiResource("cyroRel.Web.API", "The REST API used by the cyroRel.Web Client", new[] { "name", "host", "sub.multi" }) { Scopes = { "cyroRel.Web.API" } },
                       new ApiResource("cyroRel.Core.API", "The cyroRel.Core Web Services (internal)", new[] { "host", "sub.multi" }) { Scopes = { "cyroRel.Core.API" } },
                       new ApiResource("cyroRel.Core.AdminAPI", "The cyroRel.Core Admin API REST Service (internal)", new[] { "host", "sub.multi" }) { Scopes = { "cyroRel.Core.AdminAPI" } },
                       new ApiResource("cyroRel.Docs", "The cyroRel.Docs.* documentation sites") { Scopes = { "cyroRel.Docs" } }
                   };
        }

        /// <summary>
        /// Gets the identity resources.
        /// </summary>
        /// <returns>
        /// A list of identity resources.
        /// </returns>
        public static IEnumerable<IdentityResource> GetIdentityResources()
        {
            return new List<IdentityResource>
                   {
                       new IdentityResources.OpenId(),
                       new IdentityResources.Profile(),
                   };
        }
    }
}
