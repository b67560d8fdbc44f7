using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Admin.AdminTemplatesTab
{
    /// <summary>
    /// Interaction logic for CalendarItemTemplate.xaml
    /// </summary>
    public partial class CalendarItemTemplate : UserControl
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
            // Header, ItemSummary, ItemDescription and ItemLocation are registered with
            // BindsTwoWayByDefault, so a binding set without an explicit mode writes edits back to
            // the source, and each starts as an empty string rather than null.
            get { return (string)GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item summary.
        /// </summary>
        /// <value>
        /// The item summary.
        /// </value>
        [Bindable(true)]
        public string ItemSummary
        {
            // The summary text bound here is meant to flow back to the bound summary property, and
            // only a change of value there runs its dirty check.
            get { return (string)GetValue(ItemSummaryProperty); }
            set { SetValue(ItemSummaryProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item description.
        /// </summary>
        /// <value>
        /// The item description.
        /// </value>
        [Bindable(true)]
        public string ItemDescription
        {
            // A description edited in this control reaches the bound source through the two-way
            // default, without any Mode set in markup.
            get { return (string)GetValue(ItemDescriptionProperty); }
            set { SetValue(ItemDescriptionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the item location.
        /// </summary>
        /// <value>
        /// The item location.
        /// </value>
        [Bindable(true)]
        public string ItemLocation
        {
            // The location text follows the same two-way default as the other texts of this
            // control.
            get { return (string)GetValue(ItemLocationProperty); }
            set { SetValue(ItemLocationProperty, value); }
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
            // Unlike the text properties, Placeholders has no two-way default and no default
            // value, so it stays null until a binding or caller assigns a list.
            get { return (IList<PlaceholderVisual>)GetValue(PlaceholdersProperty); }
            set { SetValue(PlaceholdersProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Header.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header",
            typeof(string), typeof(CalendarItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for ItemSummary.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemSummaryProperty = DependencyProperty.Register(
            "ItemSummary",
            typeof(string), typeof(CalendarItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for ItemDescription.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemDescriptionProperty = DependencyProperty.Register(
            "ItemDescription",
            typeof(string), typeof(CalendarItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for ItemLocation.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemLocationProperty = DependencyProperty.Register(
            "ItemLocation",
            typeof(string), typeof(CalendarItemTemplate),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for Placeholders.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty PlaceholdersProperty = DependencyProperty.Register(
            "Placeholders",
            typeof(IList<PlaceholderVisual>), typeof(CalendarItemTemplate),
            new FrameworkPropertyMetadata(null));
        #endregion //P R O P E R T I E S

        /// <summary>
        /// The control has no logic of its own beyond its dependency properties; all content goes
        /// into the StackPanel named in the markup.
        /// </summary>
        public CalendarItemTemplate()
        {
            // InitializeComponent builds the StackPanel from the markup, so it must run before any
            // code touches ph.
            InitializeComponent();
        }
    }
}
