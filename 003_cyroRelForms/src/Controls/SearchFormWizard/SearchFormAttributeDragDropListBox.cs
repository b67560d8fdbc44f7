using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// A ListBox that assumes it's contents are SearchFormAttributeWizardViewModels and manages
    /// all the ordering issues.
    /// </summary>
    public class SearchFormAttributeDragDropListBox : DragAndDropListBox<SearchFormAttributeWizardViewModel>
    {
        /// <summary>
        /// An Action that can be set from the outside. It is called when the contents of the ListBox 
        /// changes order.
        /// </summary>
        public System.Action UpdateTrigger;
        public SearchFormAttributeDragDropListBox()
        {
            Loaded += SearchFormAttributeDragDropListBox_Loaded;
        }

        /// <summary>
        /// The item container style is built on Loaded so every item accepts drops and starts drags
        /// from a mouse press.
        /// </summary>
        private void SearchFormAttributeDragDropListBox_Loaded(object sender, RoutedEventArgs e)
        {
            // Copy all from ListBoxItem resources
            Style itemContainerStyle = new(typeof(ListBoxItem));
            itemContainerStyle.Setters.Add(new Setter(AllowDropProperty, true));
            itemContainerStyle.Setters.Add(new EventSetter(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(ListBoxItem_PreviewMouseLeftButtonDown)));
            itemContainerStyle.Setters.Add(new EventSetter(DropEvent, new DragEventHandler(ListBoxItem_Drop)));

            // Setters from every Style in Resources are appended after the drag/drop setters, so
            // styling from resources still applies.
            foreach (var resource in Resources.Values)
            {
                if (resource is not Style oldItemContainerStyle)
                    continue;

                foreach (var setterBase in oldItemContainerStyle.Setters)
                {
                    itemContainerStyle.Setters.Add(setterBase);
                }
            }

            ItemContainerStyle = itemContainerStyle;
        }


        /// <summary>
        /// After the base move, Order is renumbered from 1 in list order. For example, moving the
        /// third of three items to the front gives orders 1, 2, 3 for the new sequence. This
        /// requires ItemsSource to be an IList of these view models, otherwise list is null and the
        /// loop throws.
        /// </summary>
        protected override void Move(SearchFormAttributeWizardViewModel source, int sourceIndex, int targetIndex)
        {
            base.Move(source, sourceIndex, targetIndex);
            var list = ItemsSource as System.Collections.Generic.IList<SearchFormAttributeWizardViewModel>;
            // update all the order fields first before refresh
            for(int i  = 0; i < list.Count; ++i)
            {
                list[i].Order = i + 1;
            }
            // The refresh happens after renumbering so the displayed order numbers match. Only
            // then are listeners notified.
            Items.Refresh();
            UpdateTrigger?.Invoke();
        }



    }
}
