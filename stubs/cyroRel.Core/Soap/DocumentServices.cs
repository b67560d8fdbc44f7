// Stand-in for the cyroRel.Core server's document services: the two SOAP endpoints (UnifyWCF.svc, NorneniaWCF.svc)
// and the operations classes whose methods, one file per area in Soap/, answer the contracts' operations.
using System.Security.Claims;
using cyroRel.API.Service;
using cyroRel.API.UnifyWcfService;
using Microsoft.AspNetCore.Authorization;

namespace cyroRel.Core.Soap;

public static class DocumentServices
{
    /// <summary>Tokens of the document services: issued by the identity server for the audience cyroRel.Core.API.</summary>
    public const string Scheme = "CoreApi";
    public const string Audience = "cyroRel.Core.API";

    /// <summary>
    /// The endpoints at the addresses 035's WcfProxy builds from ServiceUrl: &lt;ServiceUrl&gt;/UnifyWCF.svc and
    /// /NorneniaWCF.svc, with "/wsa" (WSHttpBinding, bearer token) or "/basic" (BasicHttpBinding). The caller is
    /// the user ("sub") of the bearer token in the Authorization header.
    /// </summary>
    public static void MapDocumentServices(this WebApplication app)
    {
        var unify = new SoapDispatcher(typeof(IUnifyWcf), typeof(UnifyWcfOperations));
        var nornenia = new SoapDispatcher(typeof(INorneniaWCF), typeof(NorneniaWcfOperations));
        var authorize = new AuthorizeAttribute { AuthenticationSchemes = Scheme };
        foreach (var (path, dispatcher) in new[] { ("/UnifyWCF.svc", unify), ("/NorneniaWCF.svc", nornenia) })
        {
            app.MapPost(path + "/{binding:regex(^(wsa|basic)$)}", (HttpContext http, Store store) =>
                    dispatcher.HandleAsync(http, store, new Caller(CallerId(http.User), new Uri($"{http.Request.Scheme}://{http.Request.Host}/"))))
                .RequireAuthorization(authorize);
            app.Logger.LogInformation("{Path}: {Operations}", path, string.Join(", ", dispatcher.Served));
        }
        app.MapPluginDownloads();
    }

    private static int CallerId(ClaimsPrincipal user) =>
        int.TryParse(user.FindFirst("sub")?.Value, out var id) ? id : 0;
}

/// <summary>
/// The operations of IUnifyWcf: each public method answers the operation of the same name with the
/// contract's synchronous signature (it may also return a Task of the result). One instance per call,
/// for the calling user.
/// </summary>
public partial class UnifyWcfOperations(Store store, Caller caller)
{
    protected Store Store => store;
    protected int UserId => caller.UserId;
    protected Caller Caller => caller;
}

/// <summary>The operations of INorneniaWCF (as <see cref="UnifyWcfOperations"/>).</summary>
public partial class NorneniaWcfOperations(Store store, Caller caller)
{
    protected Store Store => store;
    protected int UserId => caller.UserId;
    protected Caller Caller => caller;
}

/// <summary>Who calls (the user id of the token) and at which address of this server (for links the caller follows).</summary>
public sealed record Caller(int UserId, Uri ServerAddress);
