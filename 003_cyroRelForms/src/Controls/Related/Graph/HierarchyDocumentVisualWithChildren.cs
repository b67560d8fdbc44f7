/*
 * Builds and holds the view model for one document node in the relation graph, including its icon,
 * thumbnail, breadcrumb, extra fields and child nodes. Nodes are obtained through the async Create
 * method. Create constructs a node and runs Initialize, then hands back null when the document,
 * the shortcut element or its format cannot be fetched. The node's commands reach back into the
 * owning RelationGraphViewModel to expand children, refresh the layout and publish open requests.
 * They also go to the hierarchy provider to delete links and open the properties dialog. All nodes
 * share one static loading image, which each node shows until its own thumbnail has been set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Infragistics.Controls.Charts;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Icons;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Controls.FullTextResult;
using cyroRel.Forms.Controls.Preview;
using cyroRel.Forms.Controls.Related.Utils;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;

#nullable enable

namespace cyroRel.Forms.Controls.Related.Graph {
    [System.Diagnostics.DebuggerDisplay("HierarchyDocumentVisualWithChildren({Breadcrumb} {Name} Shortcut={IsShortcut} Relation={Relation}")]
    public class HierarchyDocumentVisualWithChildren : BindableBase {
        /// <summary>
        /// Loaded lazily by the first Initialize that gets past the extra-field check, then reused
        /// by every node as the placeholder returned from DocumentThumbnail.
        /// </summary>
        static BitmapImage? LoadingImage;
        readonly RelationGraphViewModel _vm;
        readonly IHierarchyProvider _hierarchyProvider;
        readonly IRelatedFactory _rf;

        /// <summary>
        /// The design-data constructor never sets _vm, which is why this access is
        /// null-conditional.
        /// </summary>
        Window? Window => _vm?._window;
        List<SearchResultItemExtraFieldViewModel>? _extraFields;
        ObservableCollection<ContextMenuItemVisual>? _contextMenuItems;
        BitmapSource? _iconPath;
        BitmapSource? _documentThumbnail;
        ObservableCollection<HierarchyDocumentVisualWithChildren>? _children;
        private string _breadcrumb = string.Empty;
        private bool _showPreviousLinks = true;
        private bool _showNextLinks = true;
        private string? _folderItemUri;

        /// <summary>
        /// Because the attribute is obsolete-as-error, code cannot call this constructor. It builds
        /// a bare node whose Name gives back the passed name: "Report" becomes WebDavName
        /// "Report.txt", and Name strips that back to "Report".
        /// </summary>
        [Obsolete("Design data constructor", true)]
        public HierarchyDocumentVisualWithChildren(string? name = null, ItemURI? documentItemURIorShortcut = null, RelationType relationType = default(RelationType)) {
            HierarchyDocument = new HierarchyDocument() {
                WebDavName = name + ".txt"
            };
            // Design data may pass no URI, so the null-forgiving operator lets IsShortcut and
            // other readers see null here.
            DocumentItemURIorShortcut = documentItemURIorShortcut!;
            Relation = relationType;
        }

        /// <summary>
        /// The constructor is private, so this is the way to get a node from outside the class.
        /// Callers must handle null, which signals that Initialize failed partway through.
        /// </summary>
        public static async Task<HierarchyDocumentVisualWithChildren?> Create(ItemURI documentItemURIorShortcut, RelationType relationType, RelationGraphViewModel vm, IHierarchyProvider provider, IRelatedFactory relatedFactory){
             HierarchyDocumentVisualWithChildren viz = new HierarchyDocumentVisualWithChildren(vm, provider, relatedFactory, documentItemURIorShortcut, relationType);
             return await viz.Initialize() ? viz : null;
        }

        /// <summary>
        /// Only validates and stores its arguments. Nothing is fetched until Initialize runs.
        /// </summary>
        private HierarchyDocumentVisualWithChildren(RelationGraphViewModel vm, IHierarchyProvider provider, IRelatedFactory relatedFactory, ItemURI documentItemURIorShortcut, RelationType relationType) {
            _vm = vm ?? throw new ArgumentNullException(nameof(vm));
            _hierarchyProvider = provider ?? throw new ArgumentNullException(nameof(provider));
            _rf = relatedFactory ?? throw new ArgumentNullException(nameof(relatedFactory));

            DocumentItemURIorShortcut = documentItemURIorShortcut ?? throw new ArgumentNullException(nameof(documentItemURIorShortcut));
            Relation = relationType;
        }

        public async Task<bool> Initialize(){
            // The document must be fetched first, because the icon, the thumbnail and
            // GetExtraFields all read HierarchyDocument.
            HierarchyDocument = await _rf.ItemFetcher.GetDocument(Window, DocumentItemURIorShortcut);
            if (HierarchyDocument == null) {
                return false;
            }
            
            DocumentIcon = IconReader.GetIconFromExtension(HierarchyDocument.Extension, cyroRel.Common.IconCreator.IconSize.Large);
            // Only a root node that is not a shortcut offers previous links. A root shortcut, or
            // any LinkedTo or Hash node, gets false.
            ShowPreviousLinks = Relation == RelationType.Root && !IsShortcut;
            // The backing field is set directly, bypassing the Children setter, so ShowNextLinks
            // stays true. The empty collection also keeps GetNextLinks executable.
            _children = new ObservableCollection<HierarchyDocumentVisualWithChildren>();
            
            ItemURI folderItemUri = await InitializeBreadcrumb();
            FolderItemUri = folderItemUri;

            // Fields are sorted by their Order value and wrapped for display. If GetExtraFields
            // returns null, the ?. operator carries that null through, and the check below then
            // rejects the node.
            ExtraFields = (await GetExtraFields())?
                .OrderBy(x => x.Order)
                .Select(field => new SearchResultItemExtraFieldViewModel(field))
                .ToList();
            
            if (ExtraFields == null) {
                return false;
            }

            if (LoadingImage == null) {
                LoadingImage = new BitmapImage(new Uri("pack://application:,,,/cyroRel.Resources;Component/Icons/DocumentPreview-Loading.png", UriKind.RelativeOrAbsolute));
            }
            
            // The thumbnail is requested for the document's own ItemUri, not for the shortcut URI
            // the node was created from.
            HierarchyProviderResult<byte[]> thumbnailResult = await _hierarchyProvider.Document_GetThumbnailAsync(HierarchyDocument.ItemUri);
            // The bitmap is created and assigned on the UI dispatcher. A failed, null or empty
            // thumbnail result falls back to the file-type icon.
            Helper.CurrentDispatcher.Invoke(() => {
                if (thumbnailResult.IsFailure || thumbnailResult.Result == null || thumbnailResult.Result.Length == 0) {
                    DocumentThumbnail = DocumentIcon;
                    return;
                }

                DocumentThumbnail = thumbnailResult.Result.CreateBitmapImage();
            });
            return true;
        }

        /// <summary>
        /// Copies the URI through its string form and strips the entry part to get a folder URI.
        /// For a shortcut the link part (EidLink) is cleared; otherwise Eid is cleared. The
        /// stripped URI is returned even when the breadcrumb lookup fails, in which case Breadcrumb
        /// keeps its empty default.
        /// </summary>
        private async Task<ItemURI> InitializeBreadcrumb() {
            ItemURI folderItemUri = new ItemURI((string)DocumentItemURIorShortcut);
            if (folderItemUri.HasLink) {
                folderItemUri.EidLink = null;
            }
            else {
                folderItemUri.Eid = null;
            }

            HierarchyProviderResult<string> breadCrumbResult = await _hierarchyProvider.BreadCrumb_GetAsync(folderItemUri);
            if (breadCrumbResult.IsSuccess) {
                Breadcrumb = breadCrumbResult.Result;
            }

            return folderItemUri;
        }

        /// <summary>
        /// Returns an empty list when the document has no extra fields, and null when the shortcut
        /// element or its format cannot be resolved, which makes Initialize fail. Only settings
        /// that pass HasAnyFlag on Visibility and whose field has a non-null value on the document
        /// are kept, in the format's order.
        /// </summary>
        private async Task<List<SearchResultItemExtraField>?> GetExtraFields() {
            List<SearchResultItemExtraField> extraFields = new List<SearchResultItemExtraField>();
            if (HierarchyDocument.ExtraFields?.Count > 0) {
                // The element is looked up from the possibly-shortcut URI, and its FormatId
                // selects which field view settings apply.
                HierarchyElement? element = await _rf.ItemFetcher.GetShortCutElement(Window, DocumentItemURIorShortcut);
                if (element == null) {
                    return null;
                }

                ElementFormat? elementFormat = await _rf.ItemFetcher.GetElementFormat(Window, element.FormatId);
                if (elementFormat == null) {
                    return null;
                }

                if (elementFormat.DocumentFieldViewSettings != null) {
                    foreach (DocumentFieldViewSettings settings in elementFormat.DocumentFieldViewSettings) {
                        if (settings != null && cyroRel.Utils.EnumExtensions.HasAnyFlag(settings.Visibility)) {
                            object? fieldValue = HierarchyDocument[settings.Field];
                            if (fieldValue == null) {
                                continue;
                            }

                            SearchResultItemExtraField extraField = new SearchResultItemExtraField();
                            extraField.SetFieldsFromViewSettings(settings);
                            extraField.Value = fieldValue;
                            extraFields.Add(extraField);
                        }
                    }
                }
            }

            return extraFields;
        }

        public ItemURI DocumentItemURIorShortcut { get; }

        /// <summary>
        /// False both for a URI without a link part and for the null URI that design data may
        /// carry.
        /// </summary>
        public bool IsShortcut => DocumentItemURIorShortcut?.HasLink == true;
        public RelationType Relation { get; }
        /// <summary>
        /// Assigned in Initialize. Before that it holds null despite the non-nullable type.
        /// </summary>
        public HierarchyDocument HierarchyDocument { get; private set; } = default!;

        public List<SearchResultItemExtraFieldViewModel>? ExtraFields {
            get => _extraFields;
            set => SetProperty(ref _extraFields, value);
        }

        public ObservableCollection<ContextMenuItemVisual>? ContextMenuItems {
            get => _contextMenuItems;
            set => SetProperty(ref _contextMenuItems, value);
        }

        public string RelationString => Relation.ToString();

        /// <summary>
        /// The icon is frozen before the change is raised, so the WPF bitmap becomes immutable and
        /// usable from any thread.
        /// </summary>
        public BitmapSource DocumentIcon {
            get => _iconPath!;
            set {
                _iconPath = value;
                value?.Freeze();
                RaisePropertyChanged();
            }
        }

        public BitmapSource DocumentThumbnail {
            // Shows the shared loading image until Initialize assigns a thumbnail or the icon
            // fallback.
            get => _documentThumbnail ?? LoadingImage!;
            set => SetProperty(ref _documentThumbnail, value);
        }

        public string Name => Path.GetFileNameWithoutExtension(HierarchyDocument.WebDavName);

        /// <summary>
        /// Converts to local time and shows the long date and the long time on two separate lines.
        /// </summary>
        public string? CreatedDate => $"{HierarchyDocument.CreationDate.ToLocalTime().ToLongDateString()}{Environment.NewLine}{HierarchyDocument.CreationDate.ToLocalTime().ToLongTimeString()}";

        public ObservableCollection<HierarchyDocumentVisualWithChildren>? Children {
            get => _children;
            set {
                // Any assignment, including null or the same collection, also hides the next-links
                // affordance.
                SetProperty(ref _children, value);
                ShowNextLinks = false;
            }
        }

        public string Breadcrumb {
            get => _breadcrumb;
            set => SetProperty(ref _breadcrumb, value);
        }

        public bool ShowPreviousLinks {
            get => _showPreviousLinks;
            set => SetProperty(ref _showPreviousLinks, value);
        }

        public bool ShowNextLinks {
            get => _showNextLinks;
            set => SetProperty(ref _showNextLinks, value);
        }

        public string? FolderItemUri {
            get => _folderItemUri;
            set => SetProperty(ref _folderItemUri, value);
        }

        /// <summary>
        /// Only hides the previous-links affordance; nothing is fetched. Each read of this property
        /// creates a new command.
        /// </summary>
        public ICommand GetPreviousLinks => new DelegateCommand(() => {
            ShowPreviousLinks = false;
        });

        /// <summary>
        /// Asks the graph view model for this node's relations and assigns the result as Children
        /// on the UI thread. It then hides next links and asks for the diagram to be laid out
        /// again. The command can execute only while the node has no children.
        /// </summary>
        public ICommand GetNextLinks => new DelegateCommand(async () => {
            ObservableCollection<HierarchyDocumentVisualWithChildren>? children = await _vm.searchRelations(DocumentItemURIorShortcut);
            DispatcherHelper.InvokeUi(() => Children = children);
            ShowNextLinks = false;
            _vm.RefreshDiagramLayout();
        }, () => Children == null || Children.Count == 0);

        public ICommand JumpToItemUri => new DelegateCommand(() => {
            // Publishes the document's own ItemUri, not the shortcut URI.
            _vm._eventAggregator.GetEvent<OpenItemURIsRequestedEvent>().PublishOneS(HierarchyDocument.ItemUri);
        });

        public ICommand OpenProperties => new DelegateCommand(async () => {
            ItemURI itemUri = new ItemURI(HierarchyDocument.ItemUri);
            // The site check runs again here, not only in CanExecute, before the properties window
            // is opened.
            if (CanExecuteOpenProperties(itemUri)) {
                await ExecuteOpenProperties(itemUri);
            }
        }, () => CanExecuteOpenProperties(new ItemURI(HierarchyDocument.ItemUri)));

        /// <summary>
        /// Blocks only web-link sites. If no site matches the hierarchy id, ?. yields null, which
        /// differs from WebLink, so the command is allowed.
        /// </summary>
        private static bool CanExecuteOpenProperties(ItemURI itemUri) {
            return HierarchyProviderService.Instance.HierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri.HierarchyID)?.SiteType != HierarchySiteType.WebLink;
        }

        /// <summary>
        /// The classification window, owned by the graph window, opens only when the element format
        /// lookup succeeds. On failure nothing happens.
        /// </summary>
        private async Task ExecuteOpenProperties(ItemURI itemUri) {
            HierarchyProviderResult<ElementFormat> rFormat = await HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByItemUriAsync(itemUri);
            if (rFormat.IsSuccess) {
                ClassificationWindow classificationWindow = new ClassificationWindow() {
                    Owner = _vm._window
                };
                classificationWindow.StartEditDocument(HierarchyDocument, null, rFormat.Result);
                MainViewModel.ShowClassificationWindow(classificationWindow);
            }
        }

        /// <summary>
        /// The parameter is the diagram connection being removed. Its start and end node contents
        /// are the parent and child visuals.
        /// </summary>
        public ICommand RemoveLink => new DelegateCommand<object?>((diagramConnection) => {
            DiagramConnection? diagCon = diagramConnection as DiagramConnection;
            HierarchyDocumentVisualWithChildren? fromDoc = diagCon!.StartNode.Content as HierarchyDocumentVisualWithChildren;
            HierarchyDocumentVisualWithChildren? toDoc = diagCon.EndNode.Content as HierarchyDocumentVisualWithChildren;

            // The child is matched among the parent's children by ItemUri, comparing values so
            // that two null URIs also count as equal.
            HierarchyDocumentVisualWithChildren? child = fromDoc!.Children!.FirstOrDefault(d => d.HierarchyDocument.ItemUri.EqualIfBothNullOrSameValue(toDoc!.HierarchyDocument.ItemUri));
            if (child != null) {
                HierarchyProviderResult<bool> hr = AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ItemLink_DeleteAsync(
                        child.Relation== RelationType.LinkedTo ? toDoc!.HierarchyDocument.ItemUri : fromDoc.HierarchyDocument.ItemUri,
                        child.Relation == RelationType.LinkedTo ? fromDoc.HierarchyDocument.ItemUri : toDoc!.HierarchyDocument.ItemUri,
                        ItemLinkType.Link
                        )
                    );

                if (hr.IsSuccess && hr.Result) {
                    // A new collection is assigned through the Children setter, so bindings see
                    // the change and next links stay hidden.
                    List<HierarchyDocumentVisualWithChildren> withChildren = fromDoc.Children!.ToList();
                    withChildren.Remove(toDoc!);
                    fromDoc.Children = new ObservableCollection<HierarchyDocumentVisualWithChildren>(withChildren);
                    return;
                }

                // Reached when the delete failed or returned false. If no matching child was
                // found, nothing is shown.
                CommonService.MessageBoxHelper.ShowFailure(Window, $"Could not remove {child.RelationString} link!");
            }
        });

        public ICommand OpenFastViewer => new DelegateCommand(() => {
            // Opens a non-modal preview of the document's own ItemUri.
            PreviewWindow w = new PreviewWindow(HierarchyDocument.ItemUri);
            Helper.SetWindowCloseHandler(w);
            w.Show();
        });
    }
}
