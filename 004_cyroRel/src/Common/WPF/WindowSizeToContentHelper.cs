/*
 * Every change of one of these attached properties hooks the element's Loaded event and applies at
 * once when the element is already loaded. Apply finds the window, copies each limit that is set
 * onto it, and for ApplyOnceOnly switches the window to manual sizing later on the dispatcher. The
 * limits never remove a window value: an unset limit leaves the window's own value as it is.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace cyroRel.Common.WPF
{
    /// <summary>
    /// Attached size limits for a window (ConflictWindow and StatusWindow set them). Set on a window or on an element
    /// inside one, they limit the window that holds the element; ApplyOnceOnly sizes the window to its content once and
    /// then keeps that size.
    /// </summary>
    public static class WindowSizeToContentHelper
    {
        /// <summary>
        /// Defaults to false, so sizing to content stays automatic unless the property is set.
        /// </summary>
        public static readonly DependencyProperty ApplyOnceOnlyProperty = DependencyProperty.RegisterAttached(
            "ApplyOnceOnly", typeof(bool), typeof(WindowSizeToContentHelper), new PropertyMetadata(false, OnChanged));

        /// <summary>
        /// NaN means "not set": Apply skips it, so the window keeps its own MinHeight. The same
        /// holds for the other two limits.
        /// </summary>
        public static readonly DependencyProperty MinHeightProperty = DependencyProperty.RegisterAttached(
            "MinHeight", typeof(double), typeof(WindowSizeToContentHelper), new PropertyMetadata(double.NaN, OnChanged));

        public static readonly DependencyProperty MinWidthProperty = DependencyProperty.RegisterAttached(
            "MinWidth", typeof(double), typeof(WindowSizeToContentHelper), new PropertyMetadata(double.NaN, OnChanged));

        public static readonly DependencyProperty MaxHeightProperty = DependencyProperty.RegisterAttached(
            "MaxHeight", typeof(double), typeof(WindowSizeToContentHelper), new PropertyMetadata(double.NaN, OnChanged));

        public static bool GetApplyOnceOnly(DependencyObject obj) => (bool)obj.GetValue(ApplyOnceOnlyProperty);
        public static void SetApplyOnceOnly(DependencyObject obj, bool value) => obj.SetValue(ApplyOnceOnlyProperty, value);
        public static double GetMinHeight(DependencyObject obj) => (double)obj.GetValue(MinHeightProperty);
        public static void SetMinHeight(DependencyObject obj, double value) => obj.SetValue(MinHeightProperty, value);
        public static double GetMinWidth(DependencyObject obj) => (double)obj.GetValue(MinWidthProperty);
        public static void SetMinWidth(DependencyObject obj, double value) => obj.SetValue(MinWidthProperty, value);
        public static double GetMaxHeight(DependencyObject obj) => (double)obj.GetValue(MaxHeightProperty);
        public static void SetMaxHeight(DependencyObject obj, double value) => obj.SetValue(MaxHeightProperty, value);

        private static void OnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not FrameworkElement element) return;
            // Removing before adding keeps exactly one handler, however many of the four
            // properties are set on the element.
            element.Loaded -= Element_Loaded;
            element.Loaded += Element_Loaded;
            // An element that has already loaded gets the values now instead of waiting for
            // another Loaded.
            if (element.IsLoaded) Apply(element);
        }

        private static void Element_Loaded(object sender, RoutedEventArgs e) => Apply((FrameworkElement)sender);

        private static void Apply(FrameworkElement element)
        {
            // An element that is not yet inside a window gets nothing here; its Loaded handler
            // tries again.
            var window = element as Window ?? Window.GetWindow(element);
            if (window == null) return;

            var minHeight = GetMinHeight(element);
            if (!double.IsNaN(minHeight)) window.MinHeight = minHeight;
            var minWidth = GetMinWidth(element);
            if (!double.IsNaN(minWidth)) window.MinWidth = minWidth;
            var maxHeight = GetMaxHeight(element);
            if (!double.IsNaN(maxHeight)) window.MaxHeight = maxHeight;

            // The check is skipped once the window is Manual, so later calls do not queue further
            // switches. Queued at ContextIdle, the switch runs after the layout work already
            // pending on the dispatcher.
            if (GetApplyOnceOnly(element) && window.SizeToContent != SizeToContent.Manual)
            {
                // After the first layout the window keeps its size; later content changes no longer resize it.
                window.Dispatcher.BeginInvoke(new Action(() => window.SizeToContent = SizeToContent.Manual), DispatcherPriority.ContextIdle);
            }
        }
    }
}
