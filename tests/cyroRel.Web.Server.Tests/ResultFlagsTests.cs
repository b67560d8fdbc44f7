using System.Reflection;
using cyroRel.API;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices;
using cyroRel.Web.EnterpriseServices.Providers;
using Microsoft.Extensions.DependencyInjection;
using Nornenia.Security;

namespace cyroRel.Web.Server.Tests;

[Collection(nameof(ServerCollection))]
public class ResultFlagsTests
{
    private readonly ServerFixture server;

    public ResultFlagsTests(ServerFixture server)
    {
        this.server = server;
    }

    /// <summary>Test stand-in for the user's client API and the config: fixed document rights, one fallback default that shows every result action.</summary>
    public class RightsProvider : UserProviderStandIn
    {
        public DocumentRights Rights;
        public GeneralConfigWithExtras Config;
        protected override object Answer(MethodInfo targetMethod, object[] args) => targetMethod.Name switch
        {
            "get_GeneralConfig" => Config,
            "Security_GetDocumentRights" => Task.FromResult(new HierarchyProviderResult<DocumentRightList>(
                TaskResultTools.NewSuccessTaskResult(new DocumentRightList { Rights = Rights }))),
            _ => throw new NotSupportedException(targetMethod.Name)
        };
    }

    [Fact]
    public async Task Read_only_document_is_offered_freeze_by_right_and_unmarking_but_no_unlock_or_marking_read_only()
    {
        using var scope = server.RequestScope();
        Assert.Contains(scope.ServiceProvider.GetServices<IItemContextProvider>(), p => p is ResultFlagsContextProvider);

        var (provider, hierarchy) = UserProviderStandIn.Create<RightsProvider>();
        hierarchy.Rights = DocumentRights.Lock | DocumentRights.ModifyAllowed | DocumentRights.Freeze;
        var config = DispatchProxy.Create<IConfigService, RightsProvider>();
        var visible = new ItemContextShouldBeVisibleDTO();
        foreach (var key in new[] { ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK, ItemContextKey.IS_RESULT_DOCUMENT_FREEZE, ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE,
                     ItemContextKey.IS_RESULT_DOCUMENT_READONLY, ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY })
            visible[key] = true;
        ((RightsProvider)(object)config).Config = new GeneralConfigWithExtras { Defaults = { new DefaultsDTO { ShouldBeVisible = visible } } };
        var flags = ActivatorUtilities.CreateInstance<ResultFlagsContextProvider>(scope.ServiceProvider, provider, config);

        var response = await flags.Provide(new ItemContextResponseDTO
        {
            [ItemContextKey.ItemUri] = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001",
            [ItemContextKey.IsDoc] = true,
            [ItemContextKey.IsReadOnly] = true,
            [ItemContextKey.FormatId] = 3,
            [ItemContextKey.IS_SPECIAL_URL] = false
        }, new ItemContextRequestDTO { ItemContexts = ItemContexts.ResultFlags });

        Assert.Equal(true, response[ItemContextKey.IS_RESULT_DOCUMENT_FREEZE]);   // freeze ignores read-only
        Assert.Equal(false, response[ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE]); // no UnFreeze right
        Assert.Equal(false, response[ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK]);   // read-only, despite the Lock right
        Assert.Equal(false, response[ItemContextKey.IS_RESULT_DOCUMENT_READONLY]);
        Assert.Equal(true, response[ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY]); // read-only: the mark can be removed
        Assert.Equal(false, response[ItemContextKey.IS_CAN_MAKE_VERSION]);
    }
}
