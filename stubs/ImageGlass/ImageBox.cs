// Stand-in for ImageGlass.ImageBox (not served by any registry here): a WinForms control that
// shows an Image zoomed (percent) and scrolled, with wheel zoom/scroll and GIF animation.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace ImageGlass
{
  /// <summary>
  /// This stub's event args carry only the old and new zoom, unlike ImageGlass's, which also carry
  /// the zoom actions and the source of the action.
  /// </summary>
  public class ImageBoxZoomEventArgs : EventArgs
  {
    public ImageBoxZoomEventArgs(double oldZoom, double newZoom)
    {
      OldZoom = oldZoom;
      NewZoom = newZoom;
    }

    public double OldZoom { get; }
    public double NewZoom { get; }
  }

  /// <summary>
  /// This stub derives from Control and keeps its own scroll offset, so it shows no scrollbars,
  /// unlike ImageGlass's ImageBox, which is a scrollable control.
  /// </summary>
  public class ImageBox : Control
  {
    private static readonly double[] ZoomLevels = { 5, 10, 15, 20, 25, 30, 50, 70, 100, 150, 200, 300, 400, 500, 600, 700, 800, 1000, 1200, 1500, 1800, 2100, 2500, 3000, 3500 };
    private const double MinZoom = 1;
    private const double MaxZoom = 3500;

    private Image _image;
    private double _zoom = 100;
    private PointF _scroll;
    private GifAnimator _animator = new DefaultGifAnimator();
    private bool _isAnimating;

    public ImageBox()
    {
      SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
    }

    public event EventHandler<ImageBoxZoomEventArgs> Zoomed;

    public InterpolationMode InterpolationMode { get; set; } = InterpolationMode.Default;

    /// <summary>The image shown; an animatable image starts animating at once.</summary>
    public Image Image
    {
      get => _image;
      set
      {
        if (ReferenceEquals(_image, value)) return;
        StopAnimating();
        _image = value;
        _scroll = PointF.Empty;
        if (CanAnimate) StartAnimating();
        Invalidate();
      }
    }

    /// <summary>Zoom in percent (100 = actual size).</summary>
    public double Zoom
    {
      get => _zoom;
      set
      {
        var zoom = Math.Max(MinZoom, Math.Min(MaxZoom, value));
        if (zoom.Equals(_zoom)) return;
        var old = _zoom;
        _zoom = zoom;
        ClampScroll();
        Invalidate();
        Zoomed?.Invoke(this, new ImageBoxZoomEventArgs(old, zoom));
      }
    }

    public GifAnimator Animator
    {
      get => _animator;
      set
      {
        var wasAnimating = _isAnimating;
        StopAnimating();
        _animator = value ?? new DefaultGifAnimator();
        if (wasAnimating) StartAnimating();
      }
    }

    public bool CanAnimate => _image != null && _animator.CanAnimate(_image);

    public bool IsAnimating => _isAnimating;

    public void StartAnimating()
    {
      if (_isAnimating || !CanAnimate) return;
      _animator.Animate(_image, OnFrameChanged);
      _isAnimating = true;
    }

    public void StopAnimating()
    {
      if (!_isAnimating) return;
      _animator.StopAnimate(_image, OnFrameChanged);
      _isAnimating = false;
    }

    public void ZoomIn() => Zoom = ZoomLevels.FirstOrDefault(z => z > _zoom, MaxZoom);

    public void ZoomOut() => Zoom = ZoomLevels.LastOrDefault(z => z < _zoom, MinZoom);

    public void ActualSize() => Zoom = 100;

    /// <summary>Largest zoom at which the whole image is visible.</summary>
    public void ZoomToFit()
    {
      if (_image == null || _image.Width == 0 || _image.Height == 0) return;
      Zoom = Math.Min(ClientSize.Width / (double)_image.Width, ClientSize.Height / (double)_image.Height) * 100;
    }

    /// <summary>Actual size when the image fits, else fit.</summary>
    public void ZoomAuto()
    {
      if (_image == null) return;
      if (_image.Width <= ClientSize.Width && _image.Height <= ClientSize.Height) ActualSize();
      else ZoomToFit();
    }

    public void CenterToImage()
    {
      _scroll = new PointF((ScaledWidth - ClientSize.Width) / 2f, (ScaledHeight - ClientSize.Height) / 2f);
      ClampScroll();
      Invalidate();
    }

    /// <summary>Scrolls so that image point (x, y) shows at client point (relativeX, relativeY).</summary>
    public void ScrollTo(int x, int y, int relativeX, int relativeY)
    {
      _scroll = new PointF((float)(x * ZoomFactor - relativeX), (float)(y * ZoomFactor - relativeY));
      ClampScroll();
      Invalidate();
    }

    /// <summary>One zoom step in (delta &gt; 0) or out, keeping the image point under location in place.</summary>
    public void ZoomWithMouseWheel(int delta, Point location)
    {
      if (_image == null || delta == 0) return;
      var origin = ImageOrigin;
      var imageX = (location.X - origin.X) / ZoomFactor;
      var imageY = (location.Y - origin.Y) / ZoomFactor;
      if (delta > 0) ZoomIn();
      else ZoomOut();
      _scroll = new PointF((float)(imageX * ZoomFactor - location.X), (float)(imageY * ZoomFactor - location.Y));
      ClampScroll();
      Invalidate();
    }

    public void ScrollWithMouseWheel(int delta, bool isHorizontal)
    {
      if (isHorizontal) _scroll.X -= delta;
      else _scroll.Y -= delta;
      ClampScroll();
      Invalidate();
    }

    private double ZoomFactor => _zoom / 100.0;
    private float ScaledWidth => _image == null ? 0 : (float)(_image.Width * ZoomFactor);
    private float ScaledHeight => _image == null ? 0 : (float)(_image.Height * ZoomFactor);

    /// <summary>Client position of the image's top-left corner: centred when smaller than the view, else scrolled.</summary>
    private PointF ImageOrigin => new PointF(
      ScaledWidth < ClientSize.Width ? (ClientSize.Width - ScaledWidth) / 2f : -_scroll.X,
      ScaledHeight < ClientSize.Height ? (ClientSize.Height - ScaledHeight) / 2f : -_scroll.Y);

    private void ClampScroll()
    {
      _scroll.X = Math.Max(0, Math.Min(_scroll.X, Math.Max(0, ScaledWidth - ClientSize.Width)));
      _scroll.Y = Math.Max(0, Math.Min(_scroll.Y, Math.Max(0, ScaledHeight - ClientSize.Height)));
    }

    protected override void OnResize(EventArgs e)
    {
      ClampScroll();
      base.OnResize(e);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);
      if (_image == null) return;
      if (_isAnimating) _animator.UpdateFrames(_image);
      e.Graphics.InterpolationMode = InterpolationMode;
      var origin = ImageOrigin;
      lock (_image)
      {
        e.Graphics.DrawImage(_image, new RectangleF(origin.X, origin.Y, ScaledWidth, ScaledHeight));
      }
    }

    private void OnFrameChanged(object sender, EventArgs e)
    {
      if (IsHandleCreated && !IsDisposed) BeginInvoke(new Action(Invalidate));
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) StopAnimating();
      base.Dispose(disposing);
    }
  }
}
