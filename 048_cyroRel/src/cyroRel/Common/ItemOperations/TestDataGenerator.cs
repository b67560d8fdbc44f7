/*
 * Supports test runs of item transfers in two ways: it tells whether an item URI falls under a
 * test prefix read from the registry, and it produces a result holding one sample of each kind of
 * authorize-for-transfer reason. The registry value is cached in a static struct shared by all
 * instances for one minute per key name. The reasons come from the injected result builder, so
 * their text follows that builder and its localizer.
 */
using cyroRel.Registry;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Common.ItemOperations;

public class TestDataGenerator
{
    /// <summary>
    /// Holds the last registry read. Its default has a null key name and the earliest possible
    /// timeout, so the first call always reads the registry.
    /// </summary>
    private static LastValues _last;

    private ILogger Logger { get; }
    private IAuthorizeForTransferResultBuilder Builder { get; }
    private IRegistryUtil RegistryUtil { get; }

    public TestDataGenerator(IRegistryUtil registryUtil, ILogger logger, IAuthorizeForTransferResultBuilder builder = null)
    {
        RegistryUtil = registryUtil;
        Logger = logger;
        // Without a builder argument the default builder is used, with a new SecurityLocalizer to
        // turn rights into text.
        Builder = builder ?? new AuthorizeForTransferResultBuilder(new SecurityLocalizer());
    }
    
    public bool IsTestMoveFolderUri(string itemUri, string keyName = "TestMoveFolderUri")
    {
        if (string.IsNullOrEmpty(itemUri))
        {
            return false;
        }

        // The static struct is copied into a local once, so the later checks all work on one
        // consistent set of values.
        var last = _last;
        // The registry is read again when a different key name is asked for or a minute has
        // passed. For example, two calls with the same key 30 seconds apart read it only once.
        if (string.Compare(last.KeyName, keyName, StringComparison.OrdinalIgnoreCase) != 0 || DateTime.Now >= last.Timeout)
        {
            var path = new RegistryPath(HKLMcyroRelConfigKeyPath, RegistryHive.LocalMachine);
            // With no RegistryUtil the value stays null. That null is cached, and every check then
            // returns false until the timeout.
            string testUri = RegistryUtil?.GetStringValue(Logger, path, keyName, RegistryView.Registry32);
            
            last = _last = new LastValues(keyName, $"[{path.GetRegEditPath(true)}] {keyName}", testUri);
            Logger.WithDebug("Loaded value {path}={value}")
                        .Args(last.FullKeyPath, testUri.FormatValue())
                        .Log();
        }
        if (string.IsNullOrEmpty(last.TestUri))
        {
            return false;
        }
        // The match is a case-insensitive prefix test: with a configured value of "x/1", both
        // "X/1" and "x/1/5" count.
        if (itemUri.StartsWith(last.TestUri, StringComparison.OrdinalIgnoreCase))
        {
            Logger
                .WithInformation("The specified itemUri {itemUri} matches the configured {path}={value}")
                .Args(itemUri.FormatValue(), last.FullKeyPath, last.TestUri.FormatValue())
                .Log();
            return true;
        }
        return false;
    }

    private static string HKLMcyroRelConfigKeyPath
    {
        get
        {
            // A process whose pointer size is not 4 bytes, meaning a 64-bit one, uses the path
            // under Wow6432Node, while a 32-bit process uses the plain path.
            if (IntPtr.Size != 4)
            {
                return "Software\\Wow6432Node\\ZenneBex\\Config";
            }
            return "Software\\ZenneBex\\Config";
        }
    }

    public AuthorizeAndTransferResult GenerateAuthorizeAndMoveResult(string sourceElementUri, string targetElementUri)
    {
        var sourceUri = sourceElementUri;
        var targetUri = new ItemURI(targetElementUri);

        List<AuthorizeForTransferResult> results = new List<AuthorizeForTransferResult>();

        // sourceParentFolderUri and sourceUriAlt are two separate ItemURI objects parsed from the
        // same source string, while targetParentFolderUri is the same object as targetUri.
        var sourceParentFolderUri = new ItemURI(sourceUri);
        var sourceUriAlt = new ItemURI(sourceUri);
        var targetParentFolderUri = targetUri;

        var sourceHierarchyItem = new HierarchyItem
        {
            WebDavName = "webDavName",
            ItemUri = sourceUri
        };

        var targetHierarchyElement = new HierarchyElement
        {
            ElementType = ElementType.Folder,
            ItemUri = (string)targetUri,
        };

        var targetHierarchyElement2 = new HierarchyElement
        {
            ElementType = ElementType.Register
        };

        var sourceHierarchyElement = new HierarchyElement
        {
            WebDavName = "sourceFolderWebDavName"
        };

        var sourceHierarchyDocument = new HierarchyDocument
        {
            WebDavName = "sourceDocumentWebDavName"
        };

        var itemWithOnlyAdministratorEid = new EID("00000000001006202209281429584295A000B");        

        // One reason is added per builder method and variant. The security reasons are built with
        // both rights enums, and the hierarchy reasons with several source and target site type
        // pairs.
        results.AddRange(new List<AuthorizeForTransferResult>
        {
            // generic result 
            Builder.BuildGeneric(), Builder.BuildGeneric("custom message"),

            Builder.BuildOperationCanceled(),
            Builder.BuildSourceIsLinkItself(sourceParentFolderUri),
            Builder.BuildCanNotFetchElement(sourceUriAlt, UiItemType.SourceElement),
            Builder.BuildCanNotFetchFormat(sourceHierarchyItem, UiItemType.SourceElement),
            Builder.BuildLinkAlreadyExists(targetUri, itemWithOnlyAdministratorEid, sourceHierarchyDocument.WebDavName),
            Builder.BuildLinkAlreadyExists(targetUri, new ItemURI(sourceUri), "sourceElementWebDavName"),
            Builder.BuildChildTypeIsNotAllowed(targetHierarchyElement, targetHierarchyElement2),
            Builder.BuildSameFolder(sourceParentFolderUri, targetParentFolderUri),
            Builder.BuildHierarchyForMove(new ItemURI((string)sourceParentFolderUri, itemWithOnlyAdministratorEid), targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.MySites),
            Builder.BuildHierarchyForMove(new ItemURI((string)sourceParentFolderUri, itemWithOnlyAdministratorEid), targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.GlobalSites),
            Builder.BuildHierarchyForMove(sourceParentFolderUri, targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.MySites),
            Builder.BuildHierarchyForMove(sourceParentFolderUri, targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.GlobalSites),
            Builder.BuildHierarchyForCopy(sourceParentFolderUri, targetParentFolderUri, HierarchySiteType.AUSites, HierarchySiteType.MySites),
            Builder.BuildHierarchyForCopy(sourceParentFolderUri, targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.MySites),
            Builder.BuildHierarchyForCopy(sourceParentFolderUri, targetParentFolderUri, HierarchySiteType.GlobalSites, HierarchySiteType.GlobalSites),
            Builder.BuildWrongSite(sourceParentFolderUri, targetParentFolderUri),
            Builder.BuildTargetIsNotChildFolder(sourceParentFolderUri, targetParentFolderUri),
            Builder.BuildSourceIsDirectChildFolder(sourceParentFolderUri, targetParentFolderUri),
            Builder.BuildWrongCutSecurity(sourceUriAlt, Nornenia.Security.DocumentRights.CutIsAllowed),
            Builder.BuildWrongCutSecurity(sourceUriAlt, Nornenia.Security.FolderRights.Read),
            Builder.BuildWrongCopySecurity(sourceUriAlt, Nornenia.Security.DocumentRights.StartWorkflow),
            Builder.BuildWrongPasteSecurity(sourceUriAlt, Nornenia.Security.DocumentRights.OcrAllowed),
            Builder.BuildWrongPasteSecurity(sourceUriAlt, Nornenia.Security.FolderRights.ChangeFormat),            
            Builder.BuildWebDavNameNotUnique(sourceHierarchyElement, new NameUnique {RecommendedName = "sourceFolderWebDavName (1)", FoundItemUri = (string)targetUri}),
            Builder.BuildWebDavNameNotUnique(sourceHierarchyDocument, new NameUnique {RecommendedName = "sourceDocumentWebDavName (1)", FoundItemUri = (string)targetUri}),
        });

        // Each recursive sample uses a distinct child of the source, with ids 51 to 58. Its label
        // names the combination of the two flags and the deletion value passed, and the sequence
        // BuildForRecursive returns is appended whole.
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 51), "51 none"));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 52), "52 deep", true, false));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 53), "53 perm", false, true));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 54), "54 deep+perm", true, true));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 55), "55 del", false, false, BreadcrumbDataDeletedValues.DIRECTLY_DELETED));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 56), "56 deep+del", true, false, BreadcrumbDataDeletedValues.DIRECTLY_DELETED));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 57), "57 perm+del", false, true, BreadcrumbDataDeletedValues.DIRECTLY_DELETED));
        results.AddRange(Builder.BuildForRecursive((string)BuildChild(sourceUriAlt, 58), "58 deep+perm+del", true, true, BreadcrumbDataDeletedValues.INDIRECTLY_DELETED));

        return new AuthorizeAndTransferResult
        {
            Reasons = results
        };
    }

    private ItemURI GetParent(ItemURI itemUri)
    {
        // On any failure the error is logged and the given URI itself is returned in place of its
        // parent.
        try
        {
            return (ItemURI)itemUri.Parent;
        }
        catch (Exception ex)
        {
            Logger.WithError("Error getting parent of {itemUri}")
                .Args(itemUri)
                .Exception(ex)
                .Log();
            return itemUri;
        }
    }

    private ItemURI BuildChild(ItemURI itemUri, int id)
    {
        try
        {
            // The child is built on a fresh ItemURI parsed from the input's string form, so
            // AddItem does not change the input object. Both the id and its decimal text are
            // passed to AddItem.
            var result = new ItemURI((string)itemUri);
            result.AddItem(id, $"{id}");
            return result;
        }
        catch (Exception ex)
        {
            // If building fails, the error is logged and the unchanged input is returned, so that
            // sample then points at the source itself.
            Logger.WithError("Error building child for {itemUri} and id:{id}")
                .Args(itemUri, id)
                .Exception(ex)
                .Log();
            return itemUri;
        }
    }

    /// <summary>
    /// Snapshot of one registry read: the key name asked for, the full path text used in log
    /// messages, the value read and when it expires.
    /// </summary>
    struct LastValues
    {
        public string KeyName { get; }
        public string FullKeyPath { get; }
        public string TestUri { get; }
        public DateTime Timeout { get; }

        public LastValues(string keyName, string fullKeyPath, string testUri)
        {
            KeyName = keyName;
            FullKeyPath = fullKeyPath;
            TestUri = testUri;
            // Expiry is one minute after the read in local time, which matches the DateTime.Now
            // check in IsTestMoveFolderUri.
            Timeout = DateTime.Now.AddMinutes( 1 );
        }
    }
}
