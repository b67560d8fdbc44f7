/*
 * View model for a document hit in a full-text search result. The constructor extracts highlighted
 * words from the result's highlight markup and takes the parent of the item's breadcrumb. It picks
 * shell icons by file extension, or falls back to bundled application icons. Opening a preview
 * needs the Cache property set first, because the preview window is created against that cache and
 * the item URI.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
using Helper = cyroRel.Forms.Helper;
    using cyroRel.API;
    using cyroRel.Common;
    using cyroRel.Common.WPF;
    using cyroRel.Forms.Controls.Preview;
    using Nornenia.Unify.Common;
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public class OneSearchResultDocumentVisual : OneSearchResultVisual {
        /// <summary>
        /// Captures one run of non-whitespace between highlight tags:
        /// &lt;iPHighlight&gt;report&lt;/iPHighlight&gt; yields report, while a highlighted phrase
        /// containing a space does not match at all.
        /// </summary>
        private const string HIGHLIGHT_PATTERN = "<iPHighlight>(\\S+)</iPHighlight>";
        private ICommand _openDocPreviewCommand;

        public OneSearchResultDocumentVisual(SearchResultItem resultItem, string searchTerm)
            : base(searchTerm, resultItem.ItemUri, resultItem.Title, resultItem.ExtraFields) {
            // Uses the Parent of the breadcrumb built for the item, unlike element results, which
            // keep the breadcrumb itself.
            _breadcrumb = BreadcrumbData.New(resultItem.Breadcrumb, resultItem.ItemUri).Parent;

            HighLight = resultItem.Highlight;
            var words = new List<String>();
            if (!string.IsNullOrEmpty(HighLight)) {
                foreach (Match match in Regex.Matches(HighLight, HIGHLIGHT_PATTERN, RegexOptions.Compiled)) {
                    if (match.Groups.Count == 2) {
                        words.Add(match.Groups[1].Value);
                    }
                }
            }
            HighLightWords = words;

            _searchResultType = SearchResultType.Document;

            if (!String.IsNullOrEmpty(resultItem.FileExtension)) {
                Thumbnail = IconReader.GetIconFromExtension(resultItem.FileExtension);
                ThumbnailSmall = IconReader.GetIconFromExtension(resultItem.FileExtension, cyroRel.Common.IconCreator.IconSize.Small);
            } else {
                // The fallback images are created inside a dispatcher invoke, so they belong to
                // that dispatcher's thread.
                Helper.CurrentDispatcher.Invoke(() => {
                    Thumbnail = new BitmapImage(new Uri("pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_32.png"));
                    ThumbnailSmall = new BitmapImage(new Uri("pack://application:,,,/cyroRel.Resources;Component/Icons/cyroRel_16.png"));
                });
            }            
        }

        public override Boolean IsDocument {
            get {
                return true;
            }
        }

        public override Boolean IsElement {
            get {
                return false;
            }
        }

        public string HighLight {
            get;
        }

        /// <summary>
        /// True only for an empty or whitespace-only highlight; a null highlight gives false,
        /// because null does not equal String.Empty.
        /// </summary>
        public Boolean IsHighLightEmpty {
            get {
                return HighLight?.Trim() == String.Empty;
            }
        }

        public List<String> HighLightWords {
            get;
        }

        public BitmapSource Thumbnail {
            get;
            private set;
        }

        public BitmapSource ThumbnailSmall {
            get;
            private set;
        }

        public ICommand OpenDocPreviewCommand {
            get {
                // Created on first read and reused afterwards.
                if (_openDocPreviewCommand == null) {
                    _openDocPreviewCommand = new DelegateCommand(() => {
                        openDocPreviewCommandExecute();
                    });
                }

                return _openDocPreviewCommand;
            }
        }

        private void openDocPreviewCommandExecute() {
            // Without Cache, the click only logs an error.
            if (Cache != null) {
                PreviewWindow prevW = new PreviewWindow(Cache, _itemURI);
                // Registers the window with the helper's close handling before showing it.
                Helper.SetWindowCloseHandler(prevW);
                prevW.Show();
            } else {
                _log.Error("OneSearchResultDocumentVisual: tried to invoke DocPreview but DocCache not set");
            }
        }

        public PreviewCache Cache {
            get;
            set;
        }
    }
}
