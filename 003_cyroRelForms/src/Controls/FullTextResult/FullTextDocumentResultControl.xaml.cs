/*
 * Declares the code-behind halves of four user controls for full-text search results: a document,
 * an element, and a large and a small thumbnail view.
 */
using cyroRel.Forms.Controls.SearchResultFullText;
using Serilog;
using System.Windows;
using System.Windows.Controls;
using WpfTextBlock = System.Windows.Controls.TextBlock;

namespace cyroRel.Forms.Controls.FullTextResult
{
    public partial class FullTextDocumentResultControl : UserControl
    {
        public FullTextDocumentResultControl()
        {
            // InitializeComponent loads each control's visual tree from its markup, and these
            // constructors do nothing else, so layout and bindings live in the markup.
            InitializeComponent();
        }
    }

    public partial class FullTextElementResultControl : UserControl
    {
        public FullTextElementResultControl()
        {
            InitializeComponent();
        }
    }

    #region FullTextThumbnailResultControl

    public partial class FullTextThumbnailResultControl : UserControl
    {
        public FullTextThumbnailResultControl()
        {
            InitializeComponent();
        }
    }

    public partial class FullTextThumbnailSmallResultControl : UserControl
    {
        public FullTextThumbnailSmallResultControl()
        {
            InitializeComponent();
        }
    }

    #endregion
}
