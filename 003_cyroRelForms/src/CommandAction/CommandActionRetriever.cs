/*
 * Static typed shortcuts to command actions registered with CommandActionManager. Each property
 * calls GetCommand<T>, whose CallerMemberName parameter receives the property's own name, so that
 * name is the lookup key. For example, reading DocumentCopy asks the manager for "DocumentCopy"
 * and casts the result to DocumentCopy.
 */
using cyroRel.API;
using System.Runtime.CompilerServices;
using cyroRel.Forms.Controls.ExportToPst;

namespace cyroRel.Forms.CommandAction;

public class CommandActionRetriever
{
    public static Archive Archive => GetCommand<Archive>();

    public static ExportMailbox ExportMailbox => GetCommand<ExportMailbox>();

    public static ItemPurgeRequestAdd ItemPurgeRequestAdd => GetCommand<ItemPurgeRequestAdd>();

    public static ClearSelection ClearSelection => GetCommand<ClearSelection>();
    public static DocumentCut DocumentCut => GetCommand<DocumentCut>();
    public static DocumentCopy DocumentCopy => GetCommand<DocumentCopy>();
    public static DocumentPaste DocumentPaste => GetCommand<DocumentPaste>();
    public static DocumentDelete DocumentDelete => GetCommand<DocumentDelete>();
    public static DocumentDeleteDefinite DocumentDeleteDefinite => GetCommand<DocumentDeleteDefinite>();
    public static DocumentFieldSelection DocumentFieldSelection => GetCommand<DocumentFieldSelection>();
    public static DocumentFollowUp DocumentFollowUp => GetCommand<DocumentFollowUp>();
    public static DocumentNew DocumentNew => GetCommand<DocumentNew>();
    public static DocumentOpen DocumentOpen => GetCommand<DocumentOpen>();
    public static DocumentSendAsEmail DocumentSendAsEmail => GetCommand<DocumentSendAsEmail>();
    public static DocumentShare DocumentShare => GetCommand<DocumentShare>();
    public static DocumentStartWFQuick DocumentStartWFQuick => GetCommand<DocumentStartWFQuick>();
    public static FolderCopy FolderCopy => GetCommand<FolderCopy>();
    public static FolderCut FolderCut => GetCommand<FolderCut>();
    public static FolderPaste FolderPaste => GetCommand<FolderPaste>();
    public static FolderDelete FolderDelete => GetCommand<FolderDelete>();
    public static FolderFollowUp FolderFollowUp => GetCommand<FolderFollowUp>();
    public static FolderNew FolderNew => GetCommand<FolderNew>();
    public static FolderShare FolderShare => GetCommand<FolderShare>();
    public static FolderStartWFQuick FolderStartWFQuick => GetCommand<FolderStartWFQuick>();

    /// <summary>
    /// The compiler fills in verb with the calling property's name, so each property must keep the
    /// same name as the action it fetches. The cast throws InvalidCastException if the manager
    /// returns an object of another type.
    /// </summary>
    private static T GetCommand<T>([CallerMemberName] string verb = null)
    {
        return (T)CommandActionManager.GetCommandAction(verb);
    }
}
