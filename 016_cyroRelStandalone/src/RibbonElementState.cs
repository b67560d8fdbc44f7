namespace cyroRel.Standalone
{
  /// <summary>
  /// State of one ribbon element as MainWindowViewModel keeps it. Two layers: the user/host value
  /// (Visible, Enabled) and a system override (VisibleSystem, EnabledSystem) that, when not null,
  /// wins over it.
  /// </summary>
  public abstract class RibbonElementState
  {
    protected RibbonElementState(bool visible, bool? visibleSystem)
    {
      Visible = visible;
      VisibleSystem = visibleSystem;
    }

    public bool Visible { get; private set; }
    public bool? VisibleSystem { get; private set; }

    public bool GetVisible() => VisibleSystem ?? Visible;

    /// <summary>Sets the value; true when it changed.</summary>
    public bool UpdateVisible(bool visible)
    {
      if (Visible == visible)
        return false;
      Visible = visible;
      return true;
    }

    /// <summary>Sets the override (null = none); true when it changed.</summary>
    public bool UpdateVisibleSystem(bool? visible)
    {
      if (VisibleSystem == visible)
        return false;
      VisibleSystem = visible;
      return true;
    }
  }
}
