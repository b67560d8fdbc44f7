/*
 * Calls DocumentPasteAsLink's private static HandleLinkCreationError by reflection, passing a
 * fault that carries a chosen error code. A proxy context captures the text the handler reports,
 * and the test compares that text with the localized messages.
 */
using System.Reflection;
using System.ServiceModel;
using cyroRel.Forms.CommandAction;
using Nornenia.Unify.Common;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Tests;

// DocumentPasteAsLink: a link-creation fault with the link-name conflict code (401, as FolderPasteAsLink reads it) is reported
// as "name exists"; any other fault keeps the generic failure text.
public class DocumentPasteAsLinkTests
{
    /// <summary>
    /// Stands in for the handler's first parameter type. It keeps the fourth argument of each
    /// four-argument Report call and returns false for bool results and null for anything else.
    /// </summary>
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
        // The proxy is created for the parameter's declared type, so the test never names that
        // type.
        var context = DispatchProxy.Create(method.GetParameters()[0].ParameterType, typeof(RecordingContext));
        var fault = new FaultException<cyroRelFault>(new cyroRelFault { ErrorCode = code }, "link failed");
        // After the context come 0, 1 and the file name, then the fault whose reason is "link
        // failed".
        method.Invoke(null, new object[] { context, 0, 1, "a.pdf", fault });
        // Exactly one Report must reach the context; Assert.Single fails on none or on several.
        return Assert.Single(((RecordingContext)context).Errors);
    }

    [Fact]
    public void A_name_conflict_fault_is_reported_as_name_exists_and_others_as_failed()
    {
        // The name-exists text takes only the file name, while the generic text also takes the
        // fault's reason.
        Assert.Equal(string.Format(Localization.DocumentPasteAsLink_Failed_NameExists, "a.pdf"), Report((cyroRelStatus)401));
        Assert.Equal(string.Format(Localization.DocumentPasteAsLink_Failed, "a.pdf", "link failed"), Report(cyroRelStatus.NotFound));
    }
}
