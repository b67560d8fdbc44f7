/*
 * Chooses the cursor shown over a WPF element from a custom Cursor, a DataTemplate drawn as a
 * moving visual, or a fallback Cursor. Every setter and Initialize call VerifyCursorSource, which
 * picks one source by priority and applies it through SetCurrentSource. The element's own Cursor
 * value or binding is cached the first time it is overridden and put back when the source returns
 * to OriginalElement. A template is hosted in a chromeless ToolTip, or in an adorner when browser
 * hosted, while the system pointer is set to None. Mouse enter, move and leave handlers show,
 * reposition and hide it, or a caller forwards moves to ProcessMouseMove.
 */
namespace Infragistics.Controls.Primitives
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Input;
    using System.Windows.Documents;
    using Infragistics;

    using System.Windows.Interop;
    using System.Diagnostics;

    #endregion // Using Directives

    #region CustomCursorHelper Class

    internal class CustomCursorHelper
    {
        #region Member Variables

        /// <summary>
        /// Private sentinel kept apart from DependencyProperty.UnsetValue, so _oldLocalValue can
        /// tell "nothing cached yet" from "cached an element that had no local value".
        /// </summary>
        private static readonly object UnsetValue = new object();

        private Cursor _customCursor;
        private Cursor _fallbackCursor;
        private FrameworkElement _element;
        /// <summary>
        /// Starts as OriginalElement, the enum's zero value, so a new helper leaves the element's
        /// cursor alone.
        /// </summary>
        private CursorSource _currentSource;
        private DataTemplate _cursorTemplate;
        private ContentControl _cursorControl;
        /// <summary>
        /// Null means the template is centred on the pointer using half its desired width; the
        /// vertical offset works the same way with height.
        /// </summary>
        private double? _horizontalOffset;
        private double? _verticalOffset;
        /// <summary>
        /// Holds a BindingExpression, a raw local value (possibly DependencyProperty.UnsetValue),
        /// or the UnsetValue sentinel while nothing is cached.
        /// </summary>
        private object _oldLocalValue = UnsetValue;
        /// <summary>
        /// When false, HookMouseEvents never attaches handlers, and the owner must call
        /// ProcessMouseMove, ShowTemplate and HideTemplate itself.
        /// </summary>
        private bool _watchElementEvents;
        private ToolTip _toolTip;
        private AdornerLayer _adornerLayer;
        private CursorAdorner _adorner;

        #endregion // Member Variables

        #region Constructor

        internal CustomCursorHelper(FrameworkElement element, bool watchElementEvents = true)
        {
            CoreUtilities.ValidateNotNull(element, "element");
            _element = element;
            _watchElementEvents = watchElementEvents;
        }

        #endregion // Constructor

        #region Properties

        private CursorSource CurrentSource
        {
            get { return _currentSource; }
        }

        /// <summary>
        /// Assigning the same instance is ignored; any other value makes VerifyCursorSource pick
        /// the source again.
        /// </summary>
        public DataTemplate CursorTemplate
        {
            get { return _cursorTemplate; }
            set
            {
                if (_cursorTemplate != value)
                {
                    _cursorTemplate = value;
                    this.VerifyCursorSource();
                }
            }
        }

        public Cursor CustomCursor
        {
            get { return _customCursor; }
            set
            {
                if (_customCursor != value)
                {
                    _customCursor = value;
                    this.VerifyCursorSource();
                }
            }
        }

        public Cursor FallbackCursor
        {
            get { return _fallbackCursor; }
            set
            {
                if (value != _fallbackCursor)
                {
                    _fallbackCursor = value;
                    this.VerifyCursorSource();
                }
            }
        }

        /// <summary>
        /// Read only in InitializeOffset, so a new value takes effect on the next mouse event, not
        /// at once.
        /// </summary>
        public double? HorizontalOffset
        {
            get { return _horizontalOffset; }
            set { _horizontalOffset = value; }
        }

        /// <summary>
        /// True only when the template is the active source but its host is hidden: the tooltip is
        /// closed or the adorner is detached from the layer.
        /// </summary>
        private bool NeedsToShowCustomTemplate
        {
            get
            {
                return _currentSource == CursorSource.CustomCursorTemplate
                    && ((_toolTip != null && !_toolTip.IsOpen) ||
                        (_adorner != null && VisualTreeHelper.GetParent(_adorner) == null));
            }
        }

        public double? VerticalOffset
        {
            get { return _verticalOffset; }
            set { _verticalOffset = value; }
        }

        #endregion // Properties

        #region Methods

        #region Clear Method

        /// <summary>
        /// Each setter whose value changes calls VerifyCursorSource, so up to three re-evaluations
        /// run; after the last the source is OriginalElement and the cached cursor is restored.
        /// </summary>
        internal void Clear()
        {
            this.FallbackCursor = null;
            this.CursorTemplate = null;
            this.CustomCursor = null;
        }

        #endregion // Clear Method

        #region HideTemplate Method

        /// <summary>
        /// Setting StaysOpen back to false undoes OnToolTipOpened. The adorner is only detached,
        /// not dropped, so ShowTemplate can add it back.
        /// </summary>
        internal void HideTemplate()
        {
            if (_toolTip != null)
            {
                _toolTip.IsOpen = false;
                _toolTip.StaysOpen = false;
            }

            if (_adorner != null)
            {
                _adornerLayer.Remove(_adorner);
            }
        }

        #endregion // HideTemplate Method

        #region Initialize Method

        /// <summary>
        /// Writes the fields directly rather than through the setters so VerifyCursorSource runs
        /// once. It returns true when the source changed or the template still has to be shown.
        /// Example: a loaded element at OriginalElement given only a template moves to
        /// CustomCursorTemplate and returns true.
        /// </summary>
        internal bool Initialize(Cursor customCursor, DataTemplate cursorTemplate, Cursor fallbackCursor)
        {
            CursorSource cursorSource = _currentSource;

            _customCursor = customCursor;
            _cursorTemplate = cursorTemplate;
            _fallbackCursor = fallbackCursor;

            this.VerifyCursorSource();

            return cursorSource != _currentSource || this.NeedsToShowCustomTemplate;
        }

        #endregion // Initialize Method

        #region ProcessMouseMove Method

        /// <summary>
        /// Lets owners that do not watch element events drive the template; it does nothing for the
        /// other sources.
        /// </summary>
        internal void ProcessMouseMove(MouseEventArgs e)
        {
            if (_currentSource == CursorSource.CustomCursorTemplate)
            {
                if (this.NeedsToShowCustomTemplate)
                    this.ShowTemplate();

                this.InitializeOffset(e);
            }
        }

        #endregion // ProcessMouseMove Method

        #region ShowTemplate Method

        internal void ShowTemplate()
        {
            // _cursorControl is set here because InitializeCursorTemplate creates it whenever this
            // source is applied.
            if (_currentSource == CursorSource.CustomCursorTemplate)
            {
                if (_toolTip != null)
                {
                    _toolTip.IsOpen = true;

                    // Disable the popup fade animation
                    var popup = _toolTip.Parent as Popup;

                    // Turning off the popup animation makes the cursor visual appear at once
                    // instead of fading in.
                    if (popup != null)
                        popup.PopupAnimation = PopupAnimation.None;
                }

                // Adds the adorner only when HideTemplate or RemoveCursorTemplate has detached it.
                if (_adorner != null && VisualTreeHelper.GetParent(_adorner) == null)
                    _adornerLayer.Add(_adorner);

                // NOTE: We need to call measure here to ensure that the cursor
                // is correctly sized.  There is a problem with either an issue
                // with to tooltip or the content control with measurement is that
                // if this isn't done there is a frame of time where the tooltip
                // will be collapsed before being resized to the correct size.
                _cursorControl.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            }
        }

        #endregion // ShowTemplate Method

        #region CacheOriginalCursor Method

        /// <summary>
        /// Only the first override is recorded, so switching between custom sources never caches
        /// the helper's own assignments as the original.
        /// </summary>
        private void CacheOriginalCursor()
        {
            if (_oldLocalValue != UnsetValue)
                return;

            // A binding is kept as its expression so RestoreOriginalCursor can re-apply the
            // binding rather than a snapshot of its current value.
            BindingExpression beCursor = _element.GetBindingExpression(FrameworkElement.CursorProperty);
            if (beCursor != null)
                _oldLocalValue = beCursor;
            else
                _oldLocalValue = _element.ReadLocalValue(FrameworkElement.CursorProperty);
        }

        #endregion // CacheOriginalCursor Method

        #region HookMouseEvents Method

        /// <summary>
        /// Handlers are added with handledEventsToo set to true, so they run even when the element
        /// or its children mark mouse events handled. The remove branch runs whenever hook is false
        /// or watching is disabled.
        /// </summary>
        private void HookMouseEvents(bool hook)
        {
            if (hook && _watchElementEvents)
            {
                _element.AddHandler(FrameworkElement.MouseEnterEvent, new MouseEventHandler(this.OnElementMouseEnter), true);
                _element.AddHandler(FrameworkElement.MouseMoveEvent, new MouseEventHandler(this.OnElementMouseMove), true);
                _element.AddHandler(FrameworkElement.MouseLeaveEvent, new MouseEventHandler(this.OnElementMouseLeave), true);
            }
            else
            {
                _element.RemoveHandler(FrameworkElement.MouseEnterEvent, new MouseEventHandler(this.OnElementMouseEnter));
                _element.RemoveHandler(FrameworkElement.MouseMoveEvent, new MouseEventHandler(this.OnElementMouseMove));
                _element.RemoveHandler(FrameworkElement.MouseLeaveEvent, new MouseEventHandler(this.OnElementMouseLeave));
            }
        }

        #endregion // HookMouseEvents Method

        #region InitializeCursorTemplate Method

        /// <summary>
        /// Creates the content host once and reuses it, then hooks mouse events only when the
        /// tooltip or adorner is first built. Browser-hosted elements use an adorner; otherwise a
        /// ToolTip is used.
        /// </summary>
        private void InitializeCursorTemplate()
        {
            bool addAdorners = true;

            if (_cursorControl == null)
            {
                // IsHitTestVisible is false so the moving visual never takes the mouse input meant
                // for the element under it.
                _cursorControl = new ContentControl { Margin = new Thickness(0), Padding = new Thickness(0), BorderThickness = new Thickness(0), IsHitTestVisible = false };
            }

            if (BrowserInteropHelper.IsBrowserHosted)
            {
                if (_adornerLayer == null)
                    _adornerLayer = AdornerLayer.GetAdornerLayer(_element);

                if (_adornerLayer != null && _adorner == null)
                {
                    this.HookMouseEvents(true);
                    _adorner = new CursorAdorner(_element, _cursorControl);
                }

                // With no adorner layer, no adorner exists, and the system cursor is left visible
                // instead of hiding it with nothing drawn.
                addAdorners = _adorner != null;
            }
            else
            {
                if (_toolTip == null)
                {
                    this.HookMouseEvents(true);

                    // A template holding only a ContentPresenter removes the tooltip's border and
                    // background, so just the cursor content shows.
                    ControlTemplate template = new ControlTemplate(typeof(ToolTip))
                    {
                        VisualTree = new FrameworkElementFactory(typeof(ContentPresenter))
                    };
                    template.Seal();

                    // Relative placement on the element makes the tooltip offsets element
                    // coordinates, matching e.GetPosition(_element) in InitializeOffset.
                    _toolTip = new ToolTip()
                    {
                        Template = template,
                        Margin = new Thickness(0),
                        Padding = new Thickness(0),
                        Placement = PlacementMode.Relative,
                        PlacementTarget = _element,
                        HasDropShadow = false,
                        Content = _cursorControl
                    };

                    _toolTip.Opened += new RoutedEventHandler(this.OnToolTipOpened);
                }
            }

            _cursorControl.ContentTemplate = _cursorTemplate;

            // Cursors.None hides the system pointer so the template is the only pointer seen.
            if (addAdorners)
                _element.Cursor = System.Windows.Input.Cursors.None;
        }

        #endregion // InitializeCursorTemplate Method

        #region InitializeOffset Method

        /// <summary>
        /// Example: pointer at (40.3, 20), desired size 16x10 and both offsets null gives (32.3,
        /// 15). Adding 0.5 and flooring rounds this to (32, 15).
        /// </summary>
        private void InitializeOffset(MouseEventArgs e)
        {
            Point position = e.GetPosition(_element);

            // DesiredSize comes from the Measure call in ShowTemplate; before any measure it can
            // be zero, which places the top-left corner at the pointer.
            double offsetX = _horizontalOffset ?? (_cursorControl != null ? _cursorControl.DesiredSize.Width / 2 : 0);
            double offsetY = _verticalOffset ?? (_cursorControl != null ? _cursorControl.DesiredSize.Height / 2 : 0);

            position.X = position.X - offsetX;
            position.Y = position.Y - offsetY;

            // NOTE: We need to floor the position to get the cursor perfectly
            // aligned to pixels.  If the cursor is offset by a partial pixel
            // the cursor can look odd/off-kilter.
            position.X = Math.Floor(position.X + .5);
            position.Y = Math.Floor(position.Y + .5);

            if (_toolTip != null)
            {
                _toolTip.HorizontalOffset = position.X;
                _toolTip.VerticalOffset = position.Y;
            }

            if (_adorner != null)
            {
                _adorner.OffsetX = position.X;
                _adorner.OffsetY = position.Y;
            }
        }

        #endregion // InitializeOffset Method

        #region OnElementLoaded Method

        /// <summary>
        /// One-shot handler: it unsubscribes, then re-evaluates now that IsLoaded is true, so
        /// deferred settings are applied.
        /// </summary>
        private void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            _element.Loaded -= new RoutedEventHandler(this.OnElementLoaded);
            this.VerifyCursorSource();
        }

        #endregion // OnElementLoaded Method

        #region OnElementMouseEnter Method

        /// <summary>
        /// The offset is set before showing so the template first appears at the pointer, not at a
        /// stale position.
        /// </summary>
        private void OnElementMouseEnter(object sender, MouseEventArgs e)
        {
            this.InitializeOffset(e);
            this.ShowTemplate();
        }

        #endregion // OnElementMouseEnter Method

        #region OnElementMouseLeave Method

        private void OnElementMouseLeave(object sender, MouseEventArgs e)
        {
            this.HideTemplate();
        }

        #endregion // OnElementMouseLeave Method

        #region OnElementMouseMove Method

        /// <summary>
        /// Re-opens the host if something closed it while the pointer is still over the element.
        /// </summary>
        private void OnElementMouseMove(object sender, MouseEventArgs e)
        {
            if (NeedsToShowCustomTemplate)
                this.ShowTemplate();

            this.InitializeOffset(e);
        }

        #endregion // OnElementMouseMove Method

        #region OnToolTipOpened Method

        /// <summary>
        /// Keeps the tooltip open once shown; HideTemplate sets StaysOpen back to false before
        /// closing it.
        /// </summary>
        private void OnToolTipOpened(object sender, RoutedEventArgs e)
        {
            ((ToolTip)sender).StaysOpen = true;
        }

        #endregion // OnToolTipOpened Method

        #region Output Method

        /// <summary>
        /// The Conditional attribute removes calls to this method unless the DEBUG_TEMPLATE symbol
        /// is defined.
        /// </summary>
        [Conditional("DEBUG_TEMPLATE")]
        private void Output(string message, params object[] args)
        {
        }

        #endregion // Output Method

        #region RemoveCursorTemplate() Method

        /// <summary>
        /// Unhooks, hides and drops all host objects, so the next template use rebuilds them. It
        /// does not touch _element.Cursor; SetCurrentSource sets or restores that afterwards.
        /// </summary>
        private void RemoveCursorTemplate()
        {
            this.HookMouseEvents(false);
            this.HideTemplate();

            if (_cursorControl != null)
                _cursorControl = null;

            if (_toolTip != null)
            {
                _toolTip.Opened -= new RoutedEventHandler(this.OnToolTipOpened);
                _toolTip = null;
            }

            if (_adornerLayer != null)
            {
                _adornerLayer.Remove(_adorner);
                _adorner = null;
                _adornerLayer = null;
            }
        }

        #endregion // RemoveCursorTemplate() Method

        #region RestoreOriginalCursor Method

        /// <summary>
        /// The sentinel is reset before restoring so the next override caches the element's value
        /// again.
        /// </summary>
        private void RestoreOriginalCursor()
        {
            if (_oldLocalValue == UnsetValue)
                return;

            object oldValue = _oldLocalValue;
            _oldLocalValue = UnsetValue;

            // DependencyProperty.UnsetValue means there was no local value, so clearing lets
            // styles or inherited values apply again.
            if (oldValue == DependencyProperty.UnsetValue)
                _element.ClearValue(FrameworkElement.CursorProperty);
            else if (oldValue is BindingExpressionBase)
            {
                var bindingExpression = oldValue as BindingExpressionBase;
                // Re-applies the original Binding object, which creates a new expression bound as
                // before.
                _element.SetBinding(FrameworkElement.CursorProperty, bindingExpression.ParentBindingBase);
            }
            else
                _element.Cursor = oldValue as Cursor;
        }

        #endregion // RestoreOriginalCursor Method

        #region SetCurrentSource Method

        /// <summary>
        /// Order matters: CacheOriginalCursor must run before _element.Cursor is overwritten. In
        /// the OriginalElement case the restore comes after RemoveCursorTemplate, so it replaces
        /// the Cursors.None the template path set.
        /// </summary>
        private void SetCurrentSource(CursorSource source)
        {
            _currentSource = source;

            switch (source)
            {
                case CursorSource.OriginalElement:
                    this.RemoveCursorTemplate();
                    this.RestoreOriginalCursor();
                    break;
                case CursorSource.CustomCursorFile:
                    this.CacheOriginalCursor();
                    this.RemoveCursorTemplate();
                    _element.Cursor = _customCursor;
                    break;
                case CursorSource.CustomCursorTemplate:
                    this.CacheOriginalCursor();
                    // Reuses any existing tooltip or adorner and only updates its ContentTemplate.
                    this.InitializeCursorTemplate();
                    break;
                case CursorSource.Fallback:
                    this.CacheOriginalCursor();
                    this.RemoveCursorTemplate();
                    _element.Cursor = _fallbackCursor;
                    break;
            }
        }

        #endregion // SetCurrentSource Method

        #region VerifyCursorSource Method

        private void VerifyCursorSource()
        {
            CursorSource cursorSource;

            // Until loaded, the original cursor is kept and the choice is deferred to
            // OnElementLoaded. Removing before adding keeps repeated calls from stacking handlers.
            if (!_element.IsLoaded)
            {
                _element.Loaded -= new RoutedEventHandler(this.OnElementLoaded);
                _element.Loaded += new RoutedEventHandler(this.OnElementLoaded);
                cursorSource = CursorSource.OriginalElement;
            }
            else if (_customCursor != null)
            {
                // Highest priority is a custom cursor file
                cursorSource = CursorSource.CustomCursorFile;
            }
            else if (_cursorTemplate != null)
            {
                // Next highest priority is a cursor template
                cursorSource = CursorSource.CustomCursorTemplate;
            }
            else if (_fallbackCursor != null)
            {
                // Next highest priority it the normal Cursor property
                // this has the same behavior as the Cursor property, but
                // is instead stored locally.
                cursorSource = CursorSource.Fallback;
            }
            else
            {
                cursorSource = CursorSource.OriginalElement;
            }

            this.SetCurrentSource(cursorSource);
        }

        #endregion // VerifyCursorSource Method

        #endregion // Methods

        #region Enums

        /// <summary>
        /// Values the helper can apply; VerifyCursorSource picks CustomCursorFile first, then
        /// CustomCursorTemplate, then Fallback, and OriginalElement last.
        /// </summary>
        private enum CursorSource
        {
            OriginalElement,
            Fallback,
            CustomCursorTemplate,
            CustomCursorFile,
        }

        #endregion // Enums

        #region CursorAdorner Class

        /// <summary>
        /// Draws the cursor content on the adorner layer and moves it with a translate transform
        /// instead of re-arranging it.
        /// </summary>
        private class CursorAdorner : Adorner
        {
            #region Member Variables

            private UIElement _element;
            private TranslateTransform _transform;

            #endregion // Member Variables

            #region Constructor

            /// <summary>
            /// Takes the same ContentControl as the helper, so template changes on it show through
            /// the adorner.
            /// </summary>
            public CursorAdorner(FrameworkElement adornedElement, ContentControl cursorControl)
                : base(adornedElement)
            {
                // NOTE: We wrap this inside of a decorator so that the cursor always resizes
                // to the correct size, it was observed that if the content control has an explicit
                // size then it wouldn't resize to fit the contents.
                _element = new Decorator()
                {
                    Child = cursorControl,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                };

                // Moving via RenderTransform only changes rendering, so pointer moves do not
                // trigger layout of the adorner.
                _transform = new TranslateTransform();
                _element.RenderTransform = _transform;
                base.AddVisualChild(_element);
            }

            #endregion // Constructor

            #region Properties

            #region OffsetX

            public double OffsetX
            {
                get { return _transform.X; }
                set { _transform.X = value; }
            }

            #endregion // OffsetX

            #region OffsetY

            public double OffsetY
            {
                get { return _transform.Y; }
                set { _transform.Y = value; }
            }

            #endregion // OffsetY

            #region VisualChildrenCount

            /// <summary>
            /// Exactly one visual child, the decorator, which GetVisualChild returns at index 0.
            /// </summary>
            protected override int VisualChildrenCount
            {
                get { return 1; }
            }

            #endregion // VisualChildrenCount

            #endregion // Properties

            #region Base Class Overrides

            #region GetVisualChild

            protected override Visual GetVisualChild(int index)
            {
                if (index == 0)
                    return _element;

                return base.GetVisualChild(index);
            }

            #endregion // GetVisualChild

            #region ArrangeOverride

            /// <summary>
            /// Arranges the child at the origin; where it appears comes only from the transform
            /// offsets.
            /// </summary>
            protected override Size ArrangeOverride(Size finalSize)
            {
                _element.Arrange(new Rect(finalSize));
                return finalSize;
            }

            #endregion // ArrangeOverride

            #region MeasureOverride

            /// <summary>
            /// Measured with infinite space so the decorator takes the content's natural size
            /// whatever the adorned element's size.
            /// </summary>
            protected override Size MeasureOverride(Size constraint)
            {
                _element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                return _element.DesiredSize;
            }

            #endregion // MeasureOverride

            #endregion // Base Class Overrides
        }

        #endregion // CursorAdorner Class
    }

    #endregion // CustomCursorHelper Class
}
