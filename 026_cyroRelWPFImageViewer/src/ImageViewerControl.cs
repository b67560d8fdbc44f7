/*
 * Shows one image file in a WinForms image box hosted inside this WPF control, with zoom, scroll,
 * rotate, mirror, print, GIF animation and paging through multi-page TIFFs. LoadFile releases the
 * previous image and loads the new one. A TIFF with more than one page stays open as a shared
 * multi-page image that ShowPage switches between; other files are read through Interpreter. The
 * chosen zoom mode lives in _zoomMode, and ApplyZoomMode reapplies it after loads, resizes, middle
 * and double clicks, and toolbar choices. _isManuallyZoomed stops resizes from overriding a zoom
 * the user made by hand, until the mode is applied again.
 */
namespace cyroRel.WPF.ImageViewer
{
    using ImageGlass;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using Diagnostics = System.Diagnostics;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// Interaction logic for ImageViewerControl.xaml
    /// </summary>
    public partial class ImageViewerControl : UserControl
    {
        /// <summary>
        /// Gets or sets the zoom mode.
        /// </summary>
        private ZoomMode _zoomMode;

        /// <summary>
        /// Gets or sets the zoom lock value.
        /// </summary>
        private double _zoomLockValue = 100;

        /// <summary>
        /// The mouse wheel CTRL action.
        /// </summary>
        private readonly MouseWheelActions _mouseWheelCtrlAction = MouseWheelActions.Zoom;

        /// <summary>
        /// The mouse wheel SHIFT action.
        /// </summary>
        private readonly MouseWheelActions _mouseWheelShiftAction = MouseWheelActions.ScrollHorizontally;

        /// <summary>
        /// The mouse wheel action.
        /// </summary>
        private readonly MouseWheelActions _mouseWheelAction = MouseWheelActions.ScrollVertically;

        /// <summary>
        /// The mouse wheel ALT action.
        /// </summary>
        private readonly MouseWheelActions _mouseWheelAltAction;

        /// <summary>
        /// Path of the last file given to LoadFile, used by printing; set to null when loading
        /// throws.
        /// </summary>
        private string _imagePath;

        /// <summary>
        /// The zoom optimization method.
        /// </summary>
        private readonly ZoomOptimizationMethods _zoomOptimizationMethod;

        /// <summary>
        /// Number of pages in the open multi-page TIFF, set only when it has more than one page;
        /// the upper bound for NextPage.
        /// </summary>
        private int _multiTifPageCount;

        /// <summary>
        /// Current TIFF page, counted from 1.
        /// </summary>
        private int _multiTifCurrentPage;

        /// <summary>
        /// The open multi-page TIFF, owned by this control and disposed by the next LoadFile or by
        /// Dispose; it may also be the object held in Box.Image.
        /// </summary>
        private System.Drawing.Image _multiTifImage;

        /// <summary>
        /// True only when the last TIFF opened had more than one page; gates the page buttons and
        /// the ShowPage call at the end of LoadFile.
        /// </summary>
        private bool _isMultiTif;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageViewerControl"/> class.
        /// </summary>
        public ImageViewerControl()
        {
            InitializeComponent();

            // Starts at actual size (100 percent) before any mode is applied.
            Box.Zoom = 100;
            Box.SizeChanged += this.Box_SizeChanged;
            Box.Zoomed += this.Box_Zoomed;
            Box.DoubleClick += this.Box_DoubleClick;

            // mouse click event is elegant to catch middle click
            Box.MouseClick += this.Box_MouseClick;

            // .NET WinForms control does not capture mouse wheel in its MouseDown event and does not catch some mouse buttons as well,
            // so we have to code like this
            this.Loaded += this.ImageBoxControl_Loaded;
        }

        private void ImageBoxControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised again when the control re-enters the visual tree, so the
            // handler is removed first to keep exactly one subscription.
            Box.MouseWheel -= this.Box_MouseWheel;
            Box.MouseWheel += this.Box_MouseWheel;

            // Switches GIF playback to the high-resolution animator on a 10 ms clock.
            this.CheckAnimationClock(true);
        }

        private void Box_MouseWheel(object sender, Forms.MouseEventArgs e)
        {
            // Matches the exact modifier state, so a combination such as Ctrl+Shift falls to the
            // plain wheel action. For example, Ctrl alone zooms around the cursor position in
            // e.Location.
            var action = Forms.Control.ModifierKeys switch
            {
                Forms.Keys.Control => _mouseWheelCtrlAction,
                Forms.Keys.Shift => _mouseWheelShiftAction,
                Forms.Keys.Alt => _mouseWheelAltAction,
                _ => _mouseWheelAction
            };

            // Any action other than these three does nothing.
            switch (action)
            {
                case MouseWheelActions.Zoom:
                    Box.ZoomWithMouseWheel(e.Delta, e.Location);
                    break;

                case MouseWheelActions.ScrollVertically:
                    Box.ScrollWithMouseWheel(e.Delta, false);
                    break;

                case MouseWheelActions.ScrollHorizontally:
                    Box.ScrollWithMouseWheel(e.Delta, true);
                    break;
            }
        }

        private void Box_MouseClick(object sender, Forms.MouseEventArgs e)
        {
            // A middle click reapplies the current zoom mode, which also scrolls back to the
            // top-left corner.
            if (e.Button == Forms.MouseButtons.Middle)
            {
                this.ApplyZoomMode(_zoomMode);
            }
        }

        private void Box_DoubleClick(object sender, EventArgs e)
        {
            // Double clicking to fit image in screen (Actual size < 100%)
            // Restore previous zoom mode (Actual size >= 100%)
            if (Box.Zoom < 100)
            {
                // Null arguments are fine because ActualSize_Click ignores them. For example, a
                // zoom of 45 becomes 100, centred on the image.
                this.ActualSize_Click(null, null);
            }
            else
            {
                this.ApplyZoomMode(_zoomMode);
            }
        }

        private bool _isManuallyZoomed;

        private void Box_Zoomed(object sender, ImageBoxZoomEventArgs e)
        {
            // mark as manually zoomed if the image box control is being zoomed by mouse wheel
            _isManuallyZoomed = true;

            // In lock mode the new zoom becomes the locked value, so later loads and resizes keep
            // it.
            if (_zoomMode == ZoomMode.LockZoomRatio)
            {
                _zoomLockValue = e.NewZoom;
            }

            this.ZoomOptimization();
        }

        private void Box_SizeChanged(object sender, EventArgs e)
        {
            // Resizing refits the image only while the user has not zoomed by hand since the last
            // ApplyZoomMode.
            if (!_isManuallyZoomed)
            {
                this.ApplyZoomMode(_zoomMode);
            }
        }

        public void LoadFile(string path)
        {
            if (Box.IsAnimating)
            {
                Box.StopAnimating();
            }

            // The box is cleared before the old image is disposed, so it never holds a disposed
            // image.
            var previousImage = Box.Image;
            Box.Image = null;
            previousImage?.Dispose();
            _multiTifImage?.Dispose();
            // When a TIFF page was on show, this is the same object as previousImage; clearing the
            // field stops ShowPage from using a disposed image.
            _multiTifImage = null;

            try
            {
                System.Drawing.Image img = null;
                _imagePath = path;

                // A null path gives a null extension, so the next line throws; the outer catch
                // then clears _imagePath and leaves the box empty.
                string extension = Path.GetExtension(path);
                if (extension.Equals(".tif", StringComparison.OrdinalIgnoreCase) || extension.Equals(".tiff", StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        // The TIFF is opened here only to count its pages.
                        System.Drawing.Image image = System.Drawing.Image.FromFile(path);
                        int activePages = image.GetFrameCount(FrameDimension.Page);
                        // With more than one page the opened image is kept and shown from page 1.
                        // A single-page TIFF is disposed here and loaded again through Interpreter
                        // below.
                        if (activePages > 1)
                        {
                            this._multiTifCurrentPage = 1;
                            this._multiTifPageCount = activePages;
                            this._multiTifImage = image;
                            this._isMultiTif = true;
                            img = image;
                            NextPage.Visibility = Visibility.Visible;
                            PreviousPage.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            image.Dispose();
                            this._isMultiTif = false;
                            NextPage.Visibility = Visibility.Hidden;
                            PreviousPage.Visibility = Visibility.Hidden;
                        }
                    }
                    catch (Exception e)
                    {
                        // If the TIFF cannot be read this way, paging is turned off and
                        // Interpreter gets a try below.
                        Console.WriteLine(e);
                        this._isMultiTif = false;
                        NextPage.Visibility = Visibility.Hidden;
                        PreviousPage.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    this._isMultiTif = false;
                    NextPage.Visibility = Visibility.Hidden;
                    PreviousPage.Visibility = Visibility.Hidden;
                }

                // img is still null for non-TIFF files, single-page TIFFs and TIFFs that failed
                // above.
                if (img == null)
                {
                    img = Interpreter.Load(path, 0, 0);
                }

                Box.Image = img;

            }
            catch (Exception e)
            {
                // On failure the box stays empty, but the animation button, paging and zoom steps
                // below still run.
                _imagePath = null;
                Console.Write(e);
            }

            // The animation button shows only when the box reports that the loaded image can
            // animate.
            if (Box.CanAnimate)
            {
                StartStopAnimating.Visibility = Visibility.Visible;
            }
            else
            {
                StartStopAnimating.Visibility = Visibility.Hidden;
            }

            if (_isMultiTif)
            {
                // Selects frame 0 explicitly for page 1.
                ShowPage(_multiTifCurrentPage);
            }

            this.ApplyZoomMode(_zoomMode);
        }

        public void Dispose()
        {
            // The multi-page image and Box.Image may be the same object.
            _multiTifImage?.Dispose();
            Box?.Image?.Dispose();
            Box.Image = null;
            Box.Dispose();
        }

        private void RotateCounterclockwise_Click(object sender, RoutedEventArgs e)
        {
            // Animated images are not rotated.
            if (Box.Image == null || Box.CanAnimate)
            {
                return;
            }

            // rotate state is kept in memory but not saved on disk
            Box.Image = Interpreter.RotateImage(Box.Image, 270);
        }

        private void RotateClockwise_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null || Box.CanAnimate)
            {
                return;
            }

            // rotate state is kept in memory but not saved on disk
            Box.Image = Interpreter.RotateImage(Box.Image, 90);
        }

        private void ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }

            // Does nothing while no image is loaded, like zoom out, actual size and the mirror
            // buttons.
            Box.ZoomIn();
        }

        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }

            Box.ZoomOut();
        }

        private void ActualSize_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }
            Box.ActualSize();
            // Centres the view on the image after going to 100 percent.
            Box.CenterToImage();
        }

        private void AutoZoom_Click(object sender, RoutedEventArgs e)
        {
            _zoomMode = ZoomMode.AutoZoom;
            // Runs before ApplyZoomMode because, in lock mode, SelectUIZoomMode captures the
            // current zoom as the lock value. The same order is used by every mode button.
            this.SelectUIZoomMode(_zoomMode);
            this.ApplyZoomMode(_zoomMode);
        }

        private void ScaleToWidth_Click(object sender, RoutedEventArgs e)
        {
            _zoomMode = ZoomMode.ScaleToWidth;
            this.SelectUIZoomMode(_zoomMode);
            this.ApplyZoomMode(_zoomMode);
        }

        private void ScaleToHeight_Click(object sender, RoutedEventArgs e)
        {
            _zoomMode = ZoomMode.ScaleToHeight;
            this.SelectUIZoomMode(_zoomMode);
            this.ApplyZoomMode(_zoomMode);
        }

        private void ScaleToFit_Click(object sender, RoutedEventArgs e)
        {
            _zoomMode = ZoomMode.ScaleToFit;
            SelectUIZoomMode(_zoomMode);
            this.ApplyZoomMode(_zoomMode);
        }

        private void LockZoomRatio_Click(object sender, RoutedEventArgs e)
        {
            // Locking at 73 percent stores 73, and ApplyZoomMode then sets the zoom back to 73
            // with the scroll reset.
            _zoomMode = ZoomMode.LockZoomRatio;
            SelectUIZoomMode(_zoomMode);
            this.ApplyZoomMode(_zoomMode);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            // Reapplies the current mode and resets the scroll position.
            this.ApplyZoomMode(_zoomMode);
        }

        private void PrintImage_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }

            // Prints through the shell's print verb on the file on disk, so rotations, mirroring
            // and the selected TIFF page are not printed.
            var prpc = new Diagnostics::Process();
            prpc.StartInfo.FileName = _imagePath;
            prpc.StartInfo.UseShellExecute = true;
            prpc.StartInfo.Verb = "print";
            // The system shows its own error dialog when the file cannot be started; exceptions
            // are only written to the console.
            prpc.StartInfo.ErrorDialog = true;

            try
            {
                prpc.Start();
            }
            catch (Exception ex)
            {
                Console.Write(ex);
            }
        }

        private void SelectUIZoomMode(ZoomMode mode)
        {
            // Every mode starts with a lock value of 100; only lock mode replaces it with the
            // current zoom.
            _zoomLockValue = 100;

            // Keeps exactly one zoom-mode item checked; unknown modes check AutoZoom, matching
            // ApplyZoomMode's fallback.
            switch (mode)
            {
                case ZoomMode.ScaleToFit:
                    ScaleToFit.IsChecked = true;
                    ScaleToWidth.IsChecked = false;
                    ScaleToHeight.IsChecked = false;
                    LockZoomRatio.IsChecked = false;
                    AutoZoom.IsChecked = false;
                    break;

                case ZoomMode.ScaleToWidth:
                    ScaleToFit.IsChecked = false;
                    ScaleToWidth.IsChecked = true;
                    ScaleToHeight.IsChecked = false;
                    LockZoomRatio.IsChecked = false;
                    AutoZoom.IsChecked = false;
                    break;

                case ZoomMode.ScaleToHeight:
                    ScaleToFit.IsChecked = false;
                    ScaleToWidth.IsChecked = false;
                    ScaleToHeight.IsChecked = true;
                    LockZoomRatio.IsChecked = false;
                    AutoZoom.IsChecked = false;
                    break;

                case ZoomMode.LockZoomRatio:
                    ScaleToFit.IsChecked = false;
                    ScaleToWidth.IsChecked = false;
                    ScaleToHeight.IsChecked = false;
                    LockZoomRatio.IsChecked = true;
                    AutoZoom.IsChecked = false;
                    _zoomLockValue = Box.Zoom;
                    break;

                case ZoomMode.AutoZoom:
                default:
                    ScaleToFit.IsChecked = false;
                    ScaleToWidth.IsChecked = false;
                    ScaleToHeight.IsChecked = false;
                    LockZoomRatio.IsChecked = false;
                    AutoZoom.IsChecked = true;
                    break;
            }
        }

        private void ApplyZoomMode(ZoomMode zoomMode, bool isResetScrollPosition = true)
        {
            if (isResetScrollPosition)
            {
                // Scrolls to the top-left unless the caller passes false.
                Box.ScrollTo(0, 0, 0, 0);
            }

            if (zoomMode == ZoomMode.ScaleToWidth)
            {
                if (Box.Image == null)
                {
                    // Without an image this returns early and _isManuallyZoomed stays as it was.
                    return;
                }

                // Zoom is the box width divided by the image width, in percent. For example, an
                // 800 px wide box and a 1600 px wide image give 0.5, so the zoom becomes 50.
                var scale = Box.Width / (Box.Image.Width * 1.0);
                Box.Zoom = scale * 100;

            }
            else if (zoomMode == ZoomMode.ScaleToHeight)
            {
                if (Box.Image == null)
                {
                    return;
                }

                // Same as above, using heights: a 600 px tall box and a 300 px tall image give a
                // zoom of 200.
                var scale = Box.Height / (Box.Image.Height * 1.0);
                Box.Zoom = scale * 100;

            }
            else if (zoomMode == ZoomMode.ScaleToFit)
            {
                Box.ZoomToFit();
            }
            else if (zoomMode == ZoomMode.LockZoomRatio)
            {
                Box.Zoom = _zoomLockValue;
            }
            else
            {
                // AutoZoom and any other mode fall through to the box's automatic zoom.
                Box.ZoomAuto();
            }

            // Cleared at the end so later size changes refit the image until the user zooms by
            // hand again.
            _isManuallyZoomed = false;
        }

        /// <summary>
        /// Optimize the image quality depends on zoom amount.
        /// </summary>
        private void ZoomOptimization()
        {
            // In Auto mode, enlarging uses nearest-neighbour for crisp pixels and shrinking uses
            // low-quality interpolation; at exactly 100 the current setting is kept.
            if (_zoomOptimizationMethod == ZoomOptimizationMethods.Auto)
            {
                if (Box.Zoom > 100)
                {
                    Box.InterpolationMode = InterpolationMode.NearestNeighbor;
                }
                else if (Box.Zoom < 100)
                {
                    Box.InterpolationMode = InterpolationMode.Low;
                }
            }
            else if (_zoomOptimizationMethod == ZoomOptimizationMethods.ClearPixels)
            {
                Box.InterpolationMode = InterpolationMode.NearestNeighbor;
            }
            else if (_zoomOptimizationMethod == ZoomOptimizationMethods.SmoothPixels)
            {
                Box.InterpolationMode = InterpolationMode.Low;
            }
        }

        private void CheckAnimationClock(bool isUsingFasterClock)
        {
            if (isUsingFasterClock)
            {
                // Asks for a 10 ms system timer only if that rate or a faster one is not already
                // requested. The animator tick is set to 10 ms only when the request succeeds.
                if (!TimerAPI.HasRequestedRateAtLeastAsFastAs(10))
                {
                    if (TimerAPI.TimeBeginPeriod(10))
                    {
                        HighResolutionGifAnimator.SetTickTimeInMilliseconds(10);
                    }
                }

                // The high-resolution animator is installed even if the timer request fails.
                Box.Animator = new HighResolutionGifAnimator();
                return;
            }

            // Gives the 10 ms period back only if it was requested, and then returns to the
            // default animator.
            if (TimerAPI.HasRequestedRateAlready(10))
            {
                TimerAPI.TimeEndPeriod(10);
            }

            Box.Animator = new DefaultGifAnimator();
        }

        private void StartStopAnimating_Click(object sender, RoutedEventArgs e)
        {
            if (Box.IsAnimating)
            {
                Box.StopAnimating();
            }
            else
            {
                Box.StartAnimating();
            }
        }

        private void ShowPage(int page)
        {
            _multiTifCurrentPage = page;

            // Pages are numbered from 1 here but frames from 0, so page 1 selects frame 0 and page
            // 5 of 5 selects frame 4. Selecting a frame changes the multi-page image object. If the
            // box shows a rotated or mirrored copy instead, the copy is replaced by that object.
            _multiTifImage.SelectActiveFrame(FrameDimension.Page, _multiTifCurrentPage - 1);
            // Assigning the same object again is skipped, so an image that is already shown is not
            // replaced or disposed.
            if (!ReferenceEquals(Box.Image, _multiTifImage))
            {
                var shownCopy = Box.Image;
                Box.Image = _multiTifImage;
                shownCopy?.Dispose();
            }

            // Forces a repaint because the box may still hold the same object, now set to a
            // different frame.
            Box.Invalidate();
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            // Stops at the last page, so on page 5 of 5 this does nothing.
            if (_isMultiTif && _multiTifCurrentPage < _multiTifPageCount)
            {
                ShowPage(_multiTifCurrentPage + 1);
            }
        }

        private void MirrorVertical_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }
            // Unlike rotation, mirroring also applies to animated images.
            Box.Image = Interpreter.Flip(Box.Image);
        }

        private void MirrorHorizontal_Click(object sender, RoutedEventArgs e)
        {
            if (Box.Image == null)
            {
                return;
            }
            Box.Image = Interpreter.Flop(Box.Image);
        }

        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            // Stops at page 1.
            if (_isMultiTif && _multiTifCurrentPage > 1)
            {
                ShowPage(_multiTifCurrentPage - 1);
            }
        }
    }
}
