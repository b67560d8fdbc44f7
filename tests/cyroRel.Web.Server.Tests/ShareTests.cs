using System.Reflection;
using cyroRel.API;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices;
using cyroRel.Web.EnterpriseServices.Services;
using Microsoft.Extensions.DependencyInjection;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Web.Server.Tests;

[Collection(nameof(ServerCollection))]
public class ShareTests
{
    private readonly ServerFixture server;
    private const string Doc = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";

    public ShareTests(ServerFixture server)
    {
        this.server = server;
    }

    /// <summary>Test stand-in for the signed-in user (id 5) and their client API: fixed document rights; a created share is recorded.</summary>
    public class ShareProvider : UserProviderStandIn
    {
        public List<DocumentShareInfo> Created = new();
        public ItemContextResponseDTO Context = new();
        protected override object Answer(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "GetContextForShare" => Task.FromResult(Context),
            "GetPrincipal" => Task.FromResult<UserPrincipalDTO?>(new UserPrincipalDTO { Id = 5 }),
            "GetCurrentUser" => Task.FromResult(new UnifyUser(5, "alice")),
            "InvalidateDocCache" => null,
            "Security_GetDocumentRights" => Task.FromResult(new HierarchyProviderResult<DocumentRightList>(TaskResultTools.NewSuccessTaskResult(
                new DocumentRightList { Rights = DocumentRights.DeleteAllowed | DocumentRights.CreateInherited | DocumentRights.ChangePermission }))),
            "Share_CreateShareDocumentAsync" => Task.FromResult(new HierarchyProviderResult<string>(TaskResultTools.NewSuccessTaskResult(
                ((Func<string>)(() => { Created.Add((DocumentShareInfo)args[0]); return Doc; }))()))),
            _ => throw new NotSupportedException(targetMethod.Name)
        };
    }

    private static ShareDTO linkShare(ShareAccessControlListType acl) => new()
    {
        ItemUris = new[] { Doc },
        Action = new ShareActionDTO { Type = ShareType.Link, Acl = acl, ShareAs = new[] { "Invoice" } },
        Principals = new List<ISharePrincipalDTO> { new SharePrincipalDTO { Principal = new UserPrincipalDTO { Id = 9, DisplayName = "Bob" } } },
    };

    [Fact]
    public async Task Link_share_of_a_document_grants_the_requested_acl_but_never_more_than_the_user_holds()
    {
        using var scope = server.RequestScope();
        Assert.IsType<ShareService>(scope.ServiceProvider.GetRequiredService<IShareService>()); // the server's registration

        var (provider, hierarchy) = UserProviderStandIn.Create<ShareProvider>();
        var share = ActivatorUtilities.CreateInstance<ShareService>(scope.ServiceProvider, provider, DispatchProxy.Create<IPrincipalService, ShareProvider>());

        Assert.True(await share.AddShare(linkShare(ShareAccessControlListType.Edit)));
        var info = Assert.Single(hierarchy.Created);
        Assert.Equal((Doc, "Invoice", 5), (info.ItemUri, info.SharedName, info.CreatorId));
        var bob = Assert.Single(info.UserPermissions); // the principal without own ACL gets the share's ACL: Edit = may modify
        Assert.Equal(9, bob.Key.ID);
        Assert.True(bob.Value.ReadIsAllowed && bob.Value.ModifyDocumentIsAllowed);

        // Delete is not among the ACLs the user's rights allow (View, Edit): refused, nothing created
        Assert.False(await share.AddShare(linkShare(ShareAccessControlListType.Delete)));
        Assert.Single(hierarchy.Created);
    }

    [Fact]
    public async Task Sharing_through_the_web_is_offered_only_where_external_web_access_is_allowed_and_the_eml_download_stays()
    {
        using var scope = server.RequestScope();
        var (provider, _) = UserProviderStandIn.Create<ShareProvider>();
        var context = DispatchProxy.Create<IItemContextService, ShareProvider>();
        var share = ActivatorUtilities.CreateInstance<ShareService>(scope.ServiceProvider, provider, DispatchProxy.Create<IPrincipalService, ShareProvider>(), context);

        ((ShareProvider)(object)context).Context = new ItemContextResponseDTO { [ItemContextKey.ShareExternalWeb] = false };
        var withoutWeb = (await share.GetShareContext(new[] { Doc }, null)).AllowedActions;
        ((ShareProvider)(object)context).Context = new ItemContextResponseDTO { [ItemContextKey.ShareExternalWeb] = true };
        var withWeb = (await share.GetShareContext(new[] { Doc }, null)).AllowedActions;

        Assert.Equal((false, true), (withoutWeb.HasFlag(AllowedShareAction.Web), withoutWeb.HasFlag(AllowedShareAction.DownloadAsEml)));
        Assert.Equal((true, true), (withWeb.HasFlag(AllowedShareAction.Web), withWeb.HasFlag(AllowedShareAction.DownloadAsEml)));
    }
}
