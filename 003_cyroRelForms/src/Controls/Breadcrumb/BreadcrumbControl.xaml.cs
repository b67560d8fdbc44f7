/*
 * Hosts a breadcrumb bar that forwards each dependency property change to a BreadcrumbViewModel,
 * and that hides or restores parts as its width changes. Each property-changed callback finds the
 * view model through GetViewModel and calls one of its setters. If the inner grid has no such
 * DataContext, the change is dropped. On each resize the control first hides middle parts while
 * the grid is wider than the control. Then, if the control grew, it shows hidden parts again,
 * starting from the end, while they fit in the free width. Parts are hidden and shown only through
 * each item's OneBreadcrumbVisual.IsVisible.
 */
using cyroRel.Common;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Breadcrumb
{
#nullable enable
    /// <summary>
    /// Interaction logic for BreadcrumbControl.xaml
    /// </summary>
    public partial class BreadcrumbControl : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Gets or sets the breadcrumb text to display.
        /// </summary>
        /// <remarks>You should try use Breadcrumb instead</remarks>
        [Bindable(true)]
        [Obsolete("Use the Breadcrumb property")]
        public string BreadcrumbText
        {
            get => (string)GetValue(BreadcrumbTextProperty);
            set => SetValue(BreadcrumbTextProperty, value);
        }
        /// <summary>
        /// Backing property for BreadcrumbText
        /// </summary>
        [Obsolete("Use the Breadcrumb property")]
        public static readonly DependencyProperty BreadcrumbTextProperty = DependencyProperty.Register(
            nameof(BreadcrumbText), typeof(string), typeof(BreadcrumbControl),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, breadcrumbTextChangedCallback));
        /// <summary>
        /// Passes the new text to the view model, or null when the value is not a string. Like
        /// every callback here, WPF runs it only when the value actually changes.
        /// </summary>
        [Obsolete("Use the Breadcrumb property")]
        private static void breadcrumbTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => GetViewModel(d)?.SetBreadcrumbText(e.NewValue as string);

        /// <summary>
        /// Gets or sets the item uri text to resolve the Breadcrumb segments into Item URIs and hyperlinks.
        /// </summary>
        /// <remarks>You should try use Breadcrumb instead</remarks>
        [Bindable(true)]
        [Obsolete("Use the Breadcrumb property")]
        public string ItemUriText
        {
            get => (string)GetValue(ItemUriTextProperty);
            set => SetValue(ItemUriTextProperty, value);
        }

        /// <summary>
        /// Backing dependency property of ItemUriText
        /// </summary>
        [Obsolete("Use the Breadcrumb property")]
        public static readonly DependencyProperty
            ItemUriTextProperty = DependencyProperty.Register(nameof(ItemUriText), typeof(string), typeof(BreadcrumbControl),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, itemUriTextChangedCallback));
        /// <summary>
        /// Passes the new item URI text to the view model, which pairs it with the text it already
        /// holds in Data.
        /// </summary>
        [Obsolete("Use the Breadcrumb property")]
        private static void itemUriTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => GetViewModel(d)?.SetItemUri(e.NewValue as string);

        /// <summary>
        /// Gets or sets the breadcrumb data for the breadcrumb to display using the data model
        /// </summary>
        [Bindable(true)]
        public BreadcrumbData? Breadcrumb
        {
            get => (BreadcrumbData?)GetValue(BreadcrumbProperty);
            set => SetValue(BreadcrumbProperty, value);
        }
        /// <summary>
        /// Unlike the other properties here, Breadcrumb defaults to null and is not two-way by
        /// default. It is the path that builds parts from a full BreadcrumbData model.
        /// </summary>
        public static readonly DependencyProperty
            BreadcrumbProperty = DependencyProperty.Register(nameof(Breadcrumb), typeof(BreadcrumbData), typeof(BreadcrumbControl),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, breadcrumbPropertyChangedCallback));
        /// <summary>
        /// A null value, or one that is not BreadcrumbData, reaches SetBreadcrumbData as null, and
        /// the view model treats null as an empty model.
        /// </summary>
        private static void breadcrumbPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => GetViewModel(d)?.SetBreadcrumbData(e.NewValue as BreadcrumbData);

        /// <summary>
        /// Gets or sets weather the breadcrumb links are enabled
        /// </summary>
        [Bindable(true)]
        public bool BreadcrumbEnabled
        {
            get => (bool)GetValue(BreadcrumbEnabledProperty);
            set => SetValue(BreadcrumbEnabledProperty, value);
        }
        /// <summary>
        /// Backing dependency property for BreadcrumbEnabled
        /// </summary>
        public static readonly DependencyProperty BreadcrumbEnabledProperty = DependencyProperty.Register(
            nameof(BreadcrumbEnabled), typeof(bool), typeof(BreadcrumbControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, breadcrumbEnabledChangedCallback));
        /// <summary>
        /// The view model stores the flag for parts it builds later and also sets it on every
        /// existing part.
        /// </summary>
        private static void breadcrumbEnabledChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => GetViewModel(d)?.SetIsEnabled((bool)e.NewValue);

        /// <summary>
        /// Gets or sets the text in the Breadcrumb that should be highlighted
        /// </summary>
        [Bindable(true)]
        public string? HighlightText
        {
            get => (string?)GetValue(HighLightTextProperty);
            set => SetValue(HighLightTextProperty, value);
        }
        /// <summary>
        /// Backing dependency property for HighlightText
        /// </summary>
        public static readonly DependencyProperty
            HighLightTextProperty = DependencyProperty.Register(nameof(HighlightText), typeof(string), typeof(BreadcrumbControl),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, highlightTextChangedCallback));
        /// <summary>
        /// The view model does not push a null or empty highlight to its parts, so the parts keep
        /// the last non-empty highlight.
        /// </summary>
        private static void highlightTextChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e) => GetViewModel(d)?.SetHighLightText(e.NewValue as string);
        #endregion Dependency properties

        /// <summary>
        /// Returns the view model only when d is this control type and its inner grid exists with a
        /// BreadcrumbViewModel as DataContext. Otherwise it returns null and the callers skip the
        /// update.
        /// </summary>
        private static BreadcrumbViewModel? GetViewModel(DependencyObject d)
        {
            if (d is BreadcrumbControl control
                && control.BreadcrumbControlGrid?.DataContext is BreadcrumbViewModel cache)
                return cache;
            return null;
        }

        public BreadcrumbControl()
        {
            InitializeComponent();
            // Resizing is the only trigger for collapsing and restoring middle parts.
            SizeChanged += Breadcrumb_SizeChanged;
        }

        /// <summary>
        /// Both branches can run on the same event. Every index walked must have a generated
        /// ContentPresenter container whose content is a OneBreadcrumbVisual, because the casts are
        /// not checked.
        /// </summary>
        private void Breadcrumb_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (BreadcrumbControlGrid.ActualWidth > ActualWidth)
            {
                // Width difference from real bread crumb size to available area lentght            
                const double firstBreadcrumbImageWidth = 20.504;
                // Example: a grid of 500 and a control of 400 give 100. If no part is hidden yet,
                // the constant raises this to 120.504. Hiding parts of widths 60 and 70 then
                // reaches 130, which ends the loop.
                double widthDifference = BreadcrumbControlGrid.ActualWidth - ActualWidth;
                double hiddenWidth = 0;
                if (!BreadCrumbContainsSeperator())
                    widthDifference = widthDifference + firstBreadcrumbImageWidth;

                // hides bread crumb parts untill there is no more space difference left 
                for (int index = 1; (index < itemsControl.Items.Count - 1); index++)
                {
                    var container = (UIElement)(itemsControl.ItemContainerGenerator.ContainerFromIndex(index));
                    var content = (container as ContentPresenter)!.Content;
                    var onePart = content as OneBreadcrumbVisual;

                    if (onePart != null && onePart.IsVisible)
                    {
                        onePart.IsVisible = false;
                        hiddenWidth = hiddenWidth + container.DesiredSize.Width;
                    }
                    if (hiddenWidth >= widthDifference)
                    {
                        break;
                    }
                }
                GetItemsControlWidth();

            }
            if (e.NewSize.Width > e.PreviousSize.Width)
            {
                // A width of zero means the items have not been laid out yet, so there is nothing
                // to measure against.
                if (itemsControl.ActualWidth == 0)
                    return;
                // Free width is the control width minus the items and the icon. Only a positive
                // remainder allows any part to be restored.
                double sureToHide = (ActualWidth - (itemsControl.ActualWidth + bcIcon.ActualWidth));
                if (sureToHide > 0)
                {
                    // Walks from the last part down to index 1, so parts nearest the end come back
                    // first and index 0 is never touched.
                    for (int index = (itemsControl.Items.Count - 1); 0 < index; index--)
                    {
                        var buttonContainer = (UIElement)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);
                        var one = (buttonContainer as ContentPresenter)!.Content as OneBreadcrumbVisual;
                        if (one!.IsVisible) continue;   // Skip visible
                        one!.IsVisible = true;
                        // Measuring with unbounded size gives the part's natural width now that it
                        // is visible again.
                        buttonContainer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                        // Example: with 90 free, a hidden part of 50 is shown and 40 remains. A
                        // next hidden part of 60 does not fit, so it is hidden again and the walk
                        // stops.
                        if ((buttonContainer.DesiredSize.Width) < sureToHide)
                            sureToHide = sureToHide - (buttonContainer.DesiredSize.Width);
                        else
                        {
                            one!.IsVisible = false;   // reset it back to hidden
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds up the natural widths of the visible parts. Each container is measured with
        /// unbounded size first so that its DesiredSize is current.
        /// </summary>
        private double GetItemsControlWidth()
        {
            double totalWidth = 0;
            for (int index = 0; index < itemsControl.Items.Count; index++)
            {
                var buttonContainer = (UIElement)(itemsControl.ItemContainerGenerator.ContainerFromIndex(index));
                var contentPresenter = (buttonContainer as ContentPresenter)!;
                var content = (contentPresenter).Content;
                var one = (OneBreadcrumbVisual)content!;

                if (one.IsVisible)
                {
                    buttonContainer.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    totalWidth += buttonContainer.DesiredSize.Width;
                }
            }
            return totalWidth;
        }
        /// <summary>
        /// Returns true as soon as any part has IsVisible false, and false otherwise. The shrinking
        /// branch adds the constant width only when this is false.
        /// </summary>
        private bool BreadCrumbContainsSeperator()
        {
            bool found = false;
            for (int index = 0; index < itemsControl.Items.Count; index++)
            {
                var buttonContainer = (UIElement)itemsControl.ItemContainerGenerator.ContainerFromIndex(index);
                var contentPresenter = (buttonContainer as ContentPresenter)!;
                var content = (contentPresenter).Content;
                var one = (OneBreadcrumbVisual)content!;

                if (one.IsVisible == false)
                    return true;
            }
            return found;
        }
    }
#nullable restore
}
