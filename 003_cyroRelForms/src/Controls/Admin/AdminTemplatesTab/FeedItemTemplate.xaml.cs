using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab
{
    /// <summary>
    /// Interaction logic for FeedItemTemplate.xaml
    /// </summary>
    public partial class FeedItemTemplate : UserControl
    {
        #region P R O P E R T I E S

        /// <summary>
        /// Gets or sets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        [Bindable(true)]
        public string Header
        {
            // Header, ItemTitle and ItemContent are registered with BindsTwoWayByDefault, so a
            // binding without an explicit mode pushes edits back to the source, and each starts as
            // an empty string.
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item title.
        /// </summary>
        /// <value>
        /// The item title.
        /// </value>
        [Bindable(true)]
        public string ItemTitle
        {
            // Writing this title back to the bound title property runs that property's dirty check
            // only when the value really differs.
            get { return (string)GetValue(ItemTitleProperty); }
            set { SetValue(ItemTitleProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item content.
        /// </summary>
        /// <value>
        /// The item content.
        /// </value>
        [Bindable(true)]
        public string ItemContent
        {
            // The content text uses the same two-way default as the title.
            get { return (string)GetValue(ItemContentProperty); }
            set { SetValue(ItemContentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the placeholders.
        /// </summary>
        /// <value>
        /// The placeholders.
        /// </value>
        [Bindable(true)]
        public IList<PlaceholderVisual> Placeholders
        {
            // Placeholders has neither a two-way default nor a default value and is null until
            // assigned.
            get { return (IList<PlaceholderVisual>)GetValue(PlaceholdersProperty); }
            set { SetValue(PlaceholdersProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header",
            typeof(string), typeof(FeedItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for ItemTitle.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemTitleProperty = DependencyProperty.Register(
            "ItemTitle",
            typeof(string), typeof(FeedItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for ItemContent.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemContentProperty = DependencyProperty.Register(
            "ItemContent",
            typeof(string), typeof(FeedItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for Placeholders.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceholdersProperty = DependencyProperty.Register(
            "Placeholders",
            typeof(IList<PlaceholderVisual>), typeof(FeedItemTemplate),
            new FrameworkPropertyMetadata(null));
        #endregion //P R O P E R T I E S

        public FeedItemTemplate()
        {
            // InitializeComponent creates the StackPanel from the markup, so it must come before
            // any use of ph.
            InitializeComponent();
        }
    }
}
