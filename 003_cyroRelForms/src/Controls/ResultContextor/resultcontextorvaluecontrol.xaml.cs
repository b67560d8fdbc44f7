/*
 * Code-behind for a WPF user control that only loads its XAML; it defines no properties or logic,
 * so its behavior comes from the markup and its bindings.
 */
using cyroRel.API;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ResultContextor
{
    public partial class ResultContextorValueControl : UserControl
    {
        //-------------------------------------------------------------------------
        // Instance Methods
        //-------------------------------------------------------------------------
        public ResultContextorValueControl()
        {
            InitializeComponent();
        }
    }
}
