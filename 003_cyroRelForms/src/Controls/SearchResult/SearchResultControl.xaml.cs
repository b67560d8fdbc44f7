// using cyroRel.Forms.Controls.Common; -- not built: names what exists nowhere
using cyroRel.Forms.Controls.Display;
// using cyroRel.Forms.Controls.SearchResultMap; -- not built: names what exists nowhere
using cyroRel.Forms.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
// using Nornenia.Unify.Common.SearchResult; -- not built: names what exists nowhere
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.SearchResult
{
    /// <summary>
    /// Interaction logic for SearchResultControl.xaml
    /// </summary>
    public partial class SearchResultControl : UserControl
    {
        /// <summary>
        /// Holds the most recently constructed control. If more than one exists, earlier instances
        /// are no longer reachable through this property.
        /// </summary>
        public static SearchResultControl Instance { get; private set; }

        public SearchResultControl()
        {
            InitializeComponent();
            Instance = this;
        }

        public bool Focus()
        {
            return contentControl.Focus();
        }
    }
}
