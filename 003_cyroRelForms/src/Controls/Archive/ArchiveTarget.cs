/*
 * Turns a node of the archive tree into a destination object that views can bind to. The private
 * TryParse picks the subclass from the node's runtime type, and the public overloads then attach
 * either a model or a model name. EmptyTarget is the exception, because its Instance is shared.
 * The Has/HasNo property pairs and the rights check are read from the suggestion target that the
 * subclass passes to the constructor.
 */
using System;
using System.Linq;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Forms.Controls.Tree;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Archive
{
    public abstract class ArchiveTarget : ViewModelBase
    {
        public AdvancedTreeViewModel Model { get; protected set; }

        /// <summary>
        /// An explicit name set by TryParse(string, node) wins; otherwise the attached model's Name
        /// is used, and null results when neither is set.
        /// </summary>
        private string _modelName;
        public string ModelName
        {
            get => _modelName ?? Model?.Name;
            protected set => _modelName = value;
        }

        public ArchiveSuggestionTarget Target { get; }
        public IAdvancedTreeViewNode[] Path { get; }

        /// <summary>
        /// Calls the model's hierarchy provider (without a model the default one) synchronously on
        /// each get and is true only when the rights include Create; any failure gives false.
        /// </summary>
        public bool HasTargetAndRight
        {
            get
            {
                if (Target == null)
                {
                    return false;
                }

                HierarchyProviderResult<DocumentRightList> result = AsyncHelpers.RunSync(() => (Model?.HierarchyProvider ?? HierarchyProviderService.Instance.HierarchyProvider).Security_GetDocumentRights(Target.ItemUri));
                if (result.IsSuccess)
                {
                    var rights = result.Result.Rights;
                    if (rights.HasFlag(DocumentRights.Create))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool HasTarget => Target != null;
        public bool HasNoTarget => Target == null;
        public virtual string TargetItemUri => Target?.ItemUri;

        public BreadcrumbData TargetBreadcrumb => Target?.Breadcrumb;
        public bool HasTargetBreadcrumb => TargetBreadcrumb?.HasBreadcrumb == true;
        /// <summary>
        /// A null breadcrumb counts as having none, so exactly one of the two properties is true.
        /// </summary>
        public bool HasNoTargetBreadcrumb => TargetBreadcrumb?.HasBreadcrumb != true;

        /// <summary>
        /// Target must be non-null or this throws; the three notifications let bound views refresh
        /// the dependent properties.
        /// </summary>
        public void SetTargetBreadcrumb(BreadcrumbData breadCrumb)
        {
            Target.Breadcrumb = breadCrumb;
            RaisePropertyChanged(nameof(TargetBreadcrumb));
            RaisePropertyChanged(nameof(HasTargetBreadcrumb));
            RaisePropertyChanged(nameof(HasNoTargetBreadcrumb));
        }

        /// <summary>
        /// Uses static Equals, so two null targets compare equal, and a null otherTarget matches
        /// only when Target is null too.
        /// </summary>
        public bool EqualsTarget(ArchiveTarget otherTarget) => Equals(Target, otherTarget?.Target);
        /// <summary>
        /// Unlike the overload above, model must not be null.
        /// </summary>
        public bool EqualsTarget(SuggestionsTreeNodeModel model) => Equals(Target, model.Target);

        public bool HasPath => Path?.Any() == true;
        public bool HasNoPath => Path?.Any() != true;

        protected ArchiveTarget(ArchiveSuggestionTarget target = null, IAdvancedTreeViewNode[] path = null)
        {
            Target = target;
            Path = path;
        }

        public static ArchiveTarget TryParse(AdvancedTreeViewModel model, IAdvancedTreeViewNode node)
        {
            var result = TryParse(node);

            // A null node fails every type test and yields EmptyTarget; it is returned untouched
            // because its Instance is shared, so attaching a model would change it for every
            // caller.
            if (node == null || result is EmptyTarget)
            {
                return result;
            }

            result.Model = model;
            return result;
        }

        public static ArchiveTarget TryParse(string modelName, IAdvancedTreeViewNode node)
        {
            var result = TryParse(node);

            if (node == null || result is EmptyTarget)
            {
                return result;
            }

            result.ModelName = modelName;
            return result;
        }

        private static ArchiveTarget TryParse(IAdvancedTreeViewNode node)
        {
            if (node is CategoryTreeNodeModel categoryNode)
            {
                return new CategoryTarget(categoryNode);
            }

            if (node is SuggestionsTreeNodeModel suggestionNode)
            {
                return new SuggestionTarget(suggestionNode);
            }

            if (node is ElementTreeNodeModel elementNode)
            {
                // Enum.TryParse accepts member names and also numeric strings, so an element whose
                // ItemUri is, say, "3" becomes a root folder as well.
                if (Enum.TryParse(elementNode.ItemUri, out HierarchySiteType itemSiteType))
                {
                    return new RootFolderTarget(elementNode, itemSiteType);
                }

                return new FolderTarget(elementNode);
            }

            return EmptyTarget.Instance;
        }

        protected static IAdvancedTreeViewNode[] getPath(IAdvancedTreeViewNode subNode)
        {
            // The selector returns a node's parent while its weak reference is alive and it is not
            // a category node, otherwise null. Skip(1) drops the first element that Enumerate
            // yields, and a null subNode gives null.
            return subNode?.Enumerate(n => n.Parent.TryGetTarget(out IAdvancedTreeViewNode node) ? node is CategoryTreeNodeModel ? null : node
                : null).Skip(1).ToArray();
        }
    }

    /// <summary>
    /// Passes no suggestion target to the base, so HasTarget and HasTargetAndRight are false for
    /// categories.
    /// </summary>
    public class CategoryTarget : ArchiveTarget
    {
        public CategoryTreeNodeModel Node { get; }

        public string Category => Node.Category;

        public CategoryTarget(CategoryTreeNodeModel node) : base()
        {
            Node = node ?? throw new ArgumentNullException(nameof(Node));
        }

        /// <summary>
        /// A null ModelName prints as empty, e.g. "CategoryTarget(: Invoices)".
        /// </summary>
        public override string ToString() => $"CategoryTarget({ModelName}: {Category})";
    }
}
