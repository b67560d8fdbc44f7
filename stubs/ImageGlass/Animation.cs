// Stand-in for ImageGlass (not served by any registry here): GIF animators and the winmm timer
// resolution helper.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;

namespace ImageGlass
{
  public abstract class GifAnimator
  {
    public virtual bool CanAnimate(Image image) => image != null && ImageAnimator.CanAnimate(image);
    public abstract void Animate(Image image, EventHandler onFrameChangedHandler);
    public abstract void StopAnimate(Image image, EventHandler onFrameChangedHandler);
    public abstract void UpdateFrames(Image image);
  }

  /// <summary>The framework's ImageAnimator (about 50 ms resolution).</summary>
  public class DefaultGifAnimator : GifAnimator
  {
    public override void Animate(Image image, EventHandler onFrameChangedHandler) => ImageAnimator.Animate(image, onFrameChangedHandler);
    public override void StopAnimate(Image image, EventHandler onFrameChangedHandler) => ImageAnimator.StopAnimate(image, onFrameChangedHandler);
    public override void UpdateFrames(Image image) => ImageAnimator.UpdateFrames(image);
  }

  /// <summary>Steps GIF frames with its own timer at a configurable tick, honouring each frame's delay.</summary>
  public class HighResolutionGifAnimator : GifAnimator
  {
    private static int _tickTimeInMilliseconds = 20;
    private readonly Dictionary<Image, State> _states = new Dictionary<Image, State>();

    public static void SetTickTimeInMilliseconds(int milliseconds)
    {
      if (milliseconds > 0) _tickTimeInMilliseconds = milliseconds;
    }

    public override void Animate(Image image, EventHandler onFrameChangedHandler)
    {
      if (!CanAnimate(image)) return;
      lock (_states)
      {
        if (_states.ContainsKey(image)) return;
        var state = new State(image, onFrameChangedHandler);
        _states[image] = state;
        state.Timer = new Timer(_ => state.Tick(_tickTimeInMilliseconds), null, _tickTimeInMilliseconds, _tickTimeInMilliseconds);
      }
    }

    public override void StopAnimate(Image image, EventHandler onFrameChangedHandler)
    {
      lock (_states)
      {
        if (image == null || !_states.TryGetValue(image, out var state)) return;
        state.Timer.Dispose();
        _states.Remove(image);
      }
    }

    public override void UpdateFrames(Image image)
    {
      State state;
      lock (_states)
      {
        if (image == null || !_states.TryGetValue(image, out state)) return;
      }
      state.SelectPendingFrame();
    }

    private sealed class State
    {
      private readonly Image _image;
      private readonly EventHandler _handler;
      private readonly int[] _delays;
      private int _frame;
      private int _pendingFrame;
      private int _elapsed;
      public Timer Timer;

      public State(Image image, EventHandler handler)
      {
        _image = image;
        _handler = handler;
        var count = image.GetFrameCount(FrameDimension.Time);
        _delays = new int[count];
        // Property 0x5100 holds one 4-byte delay (in 1/100 s) per frame.
        var item = Array.Find(image.PropertyIdList, id => id == 0x5100) == 0x5100 ? image.GetPropertyItem(0x5100) : null;
        for (var i = 0; i < count; i++)
        {
          var delay = item != null && item.Value.Length >= (i + 1) * 4 ? BitConverter.ToInt32(item.Value, i * 4) * 10 : 100;
          _delays[i] = delay <= 10 ? 100 : delay;
        }
      }

      public void Tick(int milliseconds)
      {
        _elapsed += milliseconds;
        if (_elapsed < _delays[_frame]) return;
        _elapsed = 0;
        _frame = (_frame + 1) % _delays.Length;
        Volatile.Write(ref _pendingFrame, _frame);
        _handler?.Invoke(_image, EventArgs.Empty);
      }

      public void SelectPendingFrame()
      {
        lock (_image)
        {
          _image.SelectActiveFrame(FrameDimension.Time, Volatile.Read(ref _pendingFrame));
        }
      }
    }
  }

  /// <summary>System timer resolution (winmm timeBeginPeriod/timeEndPeriod), remembering what this process asked for.</summary>
  public static class TimerAPI
  {
    private static readonly List<uint> _requested = new List<uint>();

    [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod")]
    private static extern uint NativeTimeBeginPeriod(uint period);

    [DllImport("winmm.dll", EntryPoint = "timeEndPeriod")]
    private static extern uint NativeTimeEndPeriod(uint period);

    public static bool HasRequestedRateAtLeastAsFastAs(uint milliseconds)
    {
      lock (_requested) return _requested.Exists(r => r <= milliseconds);
    }

    public static bool HasRequestedRateAlready(uint milliseconds)
    {
      lock (_requested) return _requested.Contains(milliseconds);
    }

    public static bool TimeBeginPeriod(uint milliseconds)
    {
      try
      {
        if (NativeTimeBeginPeriod(milliseconds) != 0) return false;
      }
      catch (DllNotFoundException)
      {
        return false;
      }
      lock (_requested) _requested.Add(milliseconds);
      return true;
    }

    public static bool TimeEndPeriod(uint milliseconds)
    {
      lock (_requested)
      {
        if (!_requested.Remove(milliseconds)) return false;
      }
      try
      {
        return NativeTimeEndPeriod(milliseconds) == 0;
      }
      catch (DllNotFoundException)
      {
        return false;
      }
    }
  }
}
