/*
 * Code-behind for a WPF security selector that adds keyboard and mouse checking behavior to its
 * list of actions and connects a name filter to a lazily built SAYTSelector. Pressing Space flips
 * the checked state of every selected, enabled action at once, and a left-Shift click checks a
 * whole range of actions starting from the last plain click. The NameFilter dependency property
 * and the SAYTSelector's NameFilter are kept in step in both directions, and text typed into the
 * security list is passed on to the same selector.
 */
using cyroRel.Common.WPF.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.Security
{
    /// <summary>
    /// Interaction logic for SecuritySelector.xaml
    /// </summary>
    public partial class SecuritySelector
    {
        private SecuritySelectorViewModel ViewModel { get { return DataContext as SecuritySelectorViewModel; } }

        /// <summary>
        /// Index of the action last clicked without left Shift, used as the anchor for Shift
        /// ranges; it starts at 0, so a first Shift click ranges from the top of the list.
        /// </summary>
        private int lastSelectedIndex = 0;

        #region Construction
        public SecuritySelector()
        {
            InitializeComponent();
        }
        public SecuritySelector(Window parent, WindowType wt)
            : this()
        {
        }

        #endregion

        #region Foundation events

        private void ListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!e.IsRepeat && e.Key == Key.Space)
            {
                ListView lv = (ListView)sender;
                if ((lv?.SelectedItems?.Count ?? 0) < 1)
                    return;
                AllowedActionVisual selectedItem = (AllowedActionVisual)lv.SelectedItems[0];
                // The new state defaults to the inverse of the first selected item, but the
                // focused item's state takes precedence when its container is found below.
                bool swapToValue = !selectedItem.IsChecked;

                for (int i = 0; i < lv.Items.Count; i++)
                {
                    var item = lv.Items[i];
                    // Items with no generated container yield null and are skipped.
                    ListViewItem lvi = (ListViewItem)lv.ItemContainerGenerator.ContainerFromItem(item);
                    if (lvi != null && lvi.IsFocused)
                    {
                        swapToValue = !((AllowedActionVisual)lvi.Content).IsChecked;
                        break;
                    }

                }
                foreach (var item in lv.SelectedItems)
                {
                    AllowedActionVisual lvi = (AllowedActionVisual)item;
                    // Disabled actions keep their current state.
                    if (lvi.IsEnabled)
                        lvi.IsChecked = swapToValue;
                }

            }
        }


        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is null)
                return;
            if (Keyboard.IsKeyDown(Key.LeftShift))
            {
                int selectedIndex = ListViewActions.Items.IndexOf(((ListViewItem)sender).DataContext);
                if (lastSelectedIndex == selectedIndex)
                    return;
                // Example: anchor 2 and click on 5, or anchor 5 and click on 2, both check items 2
                // through 5.
                int start = selectedIndex > lastSelectedIndex ? lastSelectedIndex : selectedIndex;
                int end = selectedIndex > lastSelectedIndex ? selectedIndex : lastSelectedIndex;
                for (int i = start; i <= end; i++)
                {
                    AllowedActionVisual lvi = (AllowedActionVisual)ListViewActions.Items[i];
                    if (lvi.IsEnabled)
                        lvi.IsChecked = true;
                }
                // Marking the event handled keeps the ListView from also processing this click as
                // a selection.
                e.Handled = true;
            }
            else
                lastSelectedIndex = ListViewActions.Items.IndexOf(((ListViewItem)sender).DataContext);
        }
        public string NameFilter
        {
            get { return GetValue(NameFilterProperty) as string; }
            set { SetValue(NameFilterProperty, value); }
        }
        public static readonly DependencyProperty NameFilterProperty =
            DependencyProperty.Register("NameFilter", typeof(string), typeof(SecuritySelector), new PropertyMetadata(null, OnNameFilterChanged));
        private static void OnNameFilterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as SecuritySelector)?.OnNameFilterChanged(e);
        }
        private SAYTSelector _sAYTSelector;
        private SAYTSelector SAYTSelector
        {
            get
            {
                if (_sAYTSelector is null)
                {
                    // Built on first use; each security name gets a trailing space and is paired
                    // with its list index.
                    _sAYTSelector = new SAYTSelector(SecurityInfoListView, () => ViewModel.SecurityInfos.Select((a, i) => (a.Name + " ", i)).ToArray());
                    _sAYTSelector.PropertyChanged += (s, e2) =>
                    {
                        // Pushes the selector's filter back into the dependency property.
                        if (e2.PropertyName == nameof(SAYTSelector.NameFilter))
                            NameFilter = _sAYTSelector.NameFilter;
                    };
                }
                return _sAYTSelector;
            }
        }
        /// <summary>
        /// WPF calls this only when the value actually changes, so the two-way sync with
        /// SAYTSelector does not loop.
        /// </summary>
        private void OnNameFilterChanged(DependencyPropertyChangedEventArgs e1)
        {
            SAYTSelector.NameFilter = (e1.NewValue as string);
        }
        private void SecurityInfoListView_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            SAYTSelector.OnPreviewTextInput(sender, e);
        }

        #endregion
    }
}
