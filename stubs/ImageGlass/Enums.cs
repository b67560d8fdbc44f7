// Stand-in for ImageGlass (not served by any registry here): the setting enums 026 uses.
namespace ImageGlass
{
  public enum ZoomMode
  {
    AutoZoom,
    ScaleToWidth,
    ScaleToHeight,
    ScaleToFit,
    LockZoomRatio
  }

  public enum MouseWheelActions
  {
    DoNothing,
    Zoom,
    ScrollVertically,
    ScrollHorizontally
  }

  public enum ZoomOptimizationMethods
  {
    Auto,
    ClearPixels,
    SmoothPixels
  }
}
