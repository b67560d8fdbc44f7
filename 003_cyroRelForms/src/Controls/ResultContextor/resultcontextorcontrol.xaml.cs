/*
 * Code-behind for a WPF user control that loads its XAML and exposes a bindable IsLoading flag
 * backed by a dependency property, so a parent or a style can drive the control's loading state
 * through data binding.
 */
using cyroRel.API;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ResultContextor
{
    public partial class ResultContextorControl : UserControl
    {
        //-------------------------------------------------------------------------
        // Instance Methods
        //-------------------------------------------------------------------------
        public ResultContextorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// CLR wrapper over IsLoadingProperty; bindings and styles reach the dependency property
        /// directly, so logic added to this getter or setter would be bypassed by them.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return (bool)GetValue(IsLoadingProperty);
            }
            set
            {
                SetValue(IsLoadingProperty, value);
            }
        }

        //-------------------------------------------------------------------------
        // Instance Properties
        //-------------------------------------------------------------------------
        public static DependencyProperty IsLoadingProperty =
            DependencyProperty.Register("IsLoading", typeof(bool), typeof(ResultContextorControl), new PropertyMetadata());
    }
}
