/*
 * Turns a button into a drop-down: clicking it opens the button's own ContextMenu directly below
 * it. OnAttached subscribes to Click. The click handler opens the menu and subscribes to its
 * Closed event. The Closed handler clears the open flag and unsubscribes, so each opening adds and
 * later removes one Closed subscription.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace cyroRel.Forms
{
    public class DropDownButtonBehavior : Behavior<Button>
    {
        /// <summary>
        /// True from opening the menu until its Closed event arrives; while set, clicks neither
        /// reopen the menu nor add another Closed subscription.
        /// </summary>
        private bool isContextMenuOpen;

        protected override void OnAttached()
        {
            base.OnAttached();
            // The final true also delivers clicks that other handlers have already marked handled.
            base.AssociatedObject.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AssociatedObject_Click), true);
        }

        private void AssociatedObject_Click(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            if (button != null && button.ContextMenu != null && !isContextMenuOpen)
            {
                ((UIElement)(object)button.ContextMenu).AddHandler(ContextMenu.ClosedEvent, new RoutedEventHandler(ContextMenu_Closed), true);
                button.ContextMenu.PlacementTarget = (UIElement)(object)button;
                button.ContextMenu.Placement = PlacementMode.Bottom;
                button.ContextMenu.IsOpen = true;
                isContextMenuOpen = true;
            }
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            base.AssociatedObject.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(AssociatedObject_Click));
        }

        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            isContextMenuOpen = false;
            ContextMenu contextMenu = sender as ContextMenu;
            if (contextMenu != null)
            {
                contextMenu.RemoveHandler(ContextMenu.ClosedEvent, new RoutedEventHandler(ContextMenu_Closed));
            }
        }
    }
}
