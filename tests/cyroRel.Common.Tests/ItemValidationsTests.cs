/*
 * Checks the document move and copy validations built by ItemValidationsFactory against
 * FakeBackend, which answers rights checks and transfer authorisation. A move asks the back end
 * why a transfer would be refused and turns a refusal into an ItemOperationsException. SameFolder
 * is reported even when WrongCutSecurity comes first in the list. A copy is judged by document
 * rights: a denied CopyIsAllowed gives WrongCopySecurity and a denied Create gives
 * WrongPasteSecurity. Every other back-end member throws, so the validations under test must not
 * reach them.
 */
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.Tests;

public class ItemValidationsTests
{
    /// <summary>
    /// A document URI with an eid under path element 82$-8918; Folder is the sibling 82$-8920 under
    /// the same 78$-4369 parent.
    /// </summary>
    private const string Doc = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";
    private const string Folder = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8920";

    private static cyroRel.Common.ItemOperations.IItemValidations Build(FakeBackend backend)
    {
        // The move and copy checks reached here work with null for the factory's first argument
        // and for Build, the back end being their only source of answers.
        var factory = new cyroRel.Common.ItemOperations.ItemValidationsFactory(null, backend, Serilog.Core.Logger.None);
        return factory.Build(null).Validations;
    }

    [Fact]
    public async Task Move_reports_same_folder_before_missing_cut_right()
    {
        // WrongCutSecurity is listed first, so the asserted SameFolder result shows the validation
        // ranks refusals instead of taking the first one.
        var backend = new FakeBackend
        {
            Authorize = new()
            {
                new AuthorizeForTransferResult { Reason = CannotTransferReason.WrongCutSecurity, Message = "no cut" },
                new AuthorizeForTransferResult { Reason = CannotTransferReason.SameFolder, Message = "same" },
            }
        };

        var ex = await Assert.ThrowsAsync<ItemOperationsException<ItemValidationsErrorType>>(
            () => Build(backend).AssertCanMoveDocumentAsync(new ItemURI(Doc), new ItemURI(Folder)));

        Assert.Equal(ItemValidationsErrorType.SameFolder, ex.ErrorType);
        // The move asks for authorisation with TransferType.MoveDocument, which the fake keeps as
        // the last type it received.
        Assert.Equal(TransferType.MoveDocument, backend.LastTransferType);
    }

    [Fact]
    public async Task Move_without_refusals_passes()
    {
        // An empty refusal list means the transfer is authorised, so no exception is thrown.
        var backend = new FakeBackend { Authorize = new() };

        Assert.Null(await Record.ExceptionAsync(() => Build(backend).AssertCanMoveDocumentAsync(new ItemURI(Doc), new ItemURI(Folder))));
        Assert.Equal(TransferType.MoveDocument, backend.LastTransferType);
    }

    [Fact]
    public void Copy_needs_the_copy_right_on_the_source()
    {
        var backend = new FakeBackend { DeniedDocumentRight = DocumentRights.CopyIsAllowed };

        var ex = Assert.Throws<ItemOperationsException<ItemValidationsErrorType>>(
            () => Build(backend).AssertCanCopyDocument(new ItemURI(Doc), new ItemURI(Folder)));

        Assert.Equal(ItemValidationsErrorType.WrongCopySecurity, ex.ErrorType);
    }

    [Fact]
    public void Copy_needs_the_create_right_on_the_target()
    {
        var backend = new FakeBackend { DeniedDocumentRight = DocumentRights.Create };

        var ex = Assert.Throws<ItemOperationsException<ItemValidationsErrorType>>(
            () => Build(backend).AssertCanCopyDocument(new ItemURI(Doc), new ItemURI(Folder)));

        Assert.Equal(ItemValidationsErrorType.WrongPasteSecurity, ex.ErrorType);
    }

    /// <summary>Test double of the back end the validations ask (rights and transfer authorisation).</summary>
    private sealed class FakeBackend : IItemValidationsUtilsBackend
    {
        /// <summary>
        /// Refusals AuthorizeForTransfer hands back, in this order, always with a null exception.
        /// </summary>
        public List<AuthorizeForTransferResult> Authorize { get; set; } = new();
        /// <summary>
        /// The single document right that is refused; null refuses none, since no right equals
        /// null.
        /// </summary>
        public DocumentRights? DeniedDocumentRight { get; set; }
        /// <summary>
        /// Transfer type of the latest AuthorizeForTransfer call; null until one is made.
        /// </summary>
        public TransferType? LastTransferType { get; private set; }

        /// <summary>
        /// Every URI is reported as belonging to global sites.
        /// </summary>
        public HierarchySiteType? GetSiteType(ItemURI itemUri) => HierarchySiteType.GlobalSites;
        public bool Security_IsAllowed(string docUriOrLink, DocumentRights right) => right != DeniedDocumentRight;
        /// <summary>
        /// Folder rights are always granted, so the copy tests can fail only through document
        /// rights.
        /// </summary>
        public bool Security_IsAllowed(string itemUri, FolderRights right) => true;

        public Task<(List<AuthorizeForTransferResult>, Exception)> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType)
        {
            LastTransferType = transferType;
            return Task.FromResult<(List<AuthorizeForTransferResult>, Exception)>((Authorize, null));
        }

        /// <summary>
        /// The remaining members throw NotSupportedException; the tests pass only if move and copy
        /// validation never call them.
        /// </summary>
        public Task<(List<ItemLink>, Exception)> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink) => throw new NotSupportedException();
        public Task<(int itemLinkId, Exception)> ItemLink_CreateAsync(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType) => throw new NotSupportedException();
        public Task<(int Result, Exception Exception)> Element_GetLevelCountAsync(string itemUri) => throw new NotSupportedException();
        public Task<(NameUnique Result, Exception Exception)> Document_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri) => throw new NotSupportedException();
        public Task<(NameUnique Result, Exception Exception)> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId) => throw new NotSupportedException();
        public Task<(HierarchyDocument Result, Exception Exception)> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false) => throw new NotSupportedException();
        public Task<(HierarchyElement Result, Exception Exception)> Element_GetAsync(string itemUri) => throw new NotSupportedException();
        public Task<(ElementFormat Result, Exception Exception)> ElementFormat_GetByIdAsync(int ownerFormatId) => throw new NotSupportedException();
        public Task<(string, Exception)> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri) => throw new NotSupportedException();
        public Task<(string, Exception)> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri) => throw new NotSupportedException();
        public Task<(string, Exception)> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder) => throw new NotSupportedException();
        public Task<(List<AuthorizeForTransferResult>, Exception)> Element_AuthorizeForMove(string sourceUri, string targetUri) => throw new NotSupportedException();
    }
}
