using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using cyroRel.Common.ItemOperations;
using cyroRel.Forms.CommandAction;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Tests;

// DocumentPasteAsLink: a link-creation fault with the link-name conflict code (401, as FolderPasteAsLink reads it) is reported
// as "name exists"; any other fault keeps the generic failure text. A document pasted as a link into its own folder is
// reported and skipped, so the remaining clipboard items are still linked.
public class DocumentPasteAsLinkTests
{
    public class RecordingContext : DispatchProxy
    {
        public List<string> Errors { get; } = new();
        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            if (targetMethod.Name == "Report" && args.Length == 4) Errors.Add((string)args[3]);
            return targetMethod.ReturnType == typeof(bool) ? false : null;
        }
    }

    private static string Report(cyroRelStatus code)
    {
        var method = typeof(DocumentPasteAsLink).GetMethod("HandleLinkCreationError", BindingFlags.NonPublic | BindingFlags.Static)!;
        var context = DispatchProxy.Create(method.GetParameters()[0].ParameterType, typeof(RecordingContext));
        var fault = new FaultException<cyroRelFault>(new cyroRelFault { ErrorCode = code }, "link failed");
        method.Invoke(null, new object[] { context, 0, 1, "a.pdf", fault });
        return Assert.Single(((RecordingContext)context).Errors);
    }

    [Fact]
    public void A_name_conflict_fault_is_reported_as_name_exists_and_others_as_failed()
    {
        Assert.Equal(string.Format(Localization.DocumentPasteAsLink_Failed_NameExists, "a.pdf"), Report((cyroRelStatus)401));
        Assert.Equal(string.Format(Localization.DocumentPasteAsLink_Failed, "a.pdf", "link failed"), Report(cyroRelStatus.NotFound));
    }

    [Fact]
    public void A_document_pasted_into_its_own_folder_is_reported_and_skipped()
    {
        const string folder = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918";
        var command = (DocumentPasteAsLink)RuntimeHelpers.GetUninitializedObject(typeof(DocumentPasteAsLink));
        var validations = new ItemValidations(DispatchProxy.Create<IItemValidationUtils, RecordingContext>());
        typeof(DocumentPasteAsLink).GetField("_build", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(command, ((IItemOperationUtils)null, (IItemValidations)validations, (IItemValidationUtils)null));
        var verify = typeof(DocumentPasteAsLink).GetMethod("VerifyDocumentLinkDoesNotExist", BindingFlags.NonPublic | BindingFlags.Instance)!;
        var reported = new List<string>();

        var linkable = verify.Invoke(command, new object[] { new ItemURI(folder), new ItemURI(folder + "@eid=0000000000100720190809100646111220001"),
            Array.Empty<ItemURI>(), "a.pdf", (Action<string>)reported.Add });

        Assert.False((bool)linkable);
        Assert.StartsWith(string.Format(cyroRel.Common.Resources.Localization.DocumentPasteAsLink_Failed_NameExists_Format, "a.pdf"), Assert.Single(reported));
    }
}
