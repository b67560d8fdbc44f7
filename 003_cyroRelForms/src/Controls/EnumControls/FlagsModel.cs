using System;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.EnumControls
{
  /// <summary>
  /// Model for altering a <c>enum Flags</c> with bitmask values.
  /// 
  /// <para>The <c>enum Flags</c> are used to set all bits valid for viewing or for editing.
  /// This control is used when is neither a property or important and intentional to exclude all enum flags bits not explicit altered by the control.</para>
  /// </summary>
  public class FlagsModel : ViewModelBase
  {
    private Enum _flags;

    /// <summary>
    /// Holds the enum used for viewing or editing
    /// </summary>
    public Enum Flags
    {
      get { return _flags; }
      set
      {
        // A null value is rejected here, so Flags is never null once a model has been constructed.
        if (value == null)
        {
          throw new ArgumentNullException("value");
        }
        // This throws InvalidOperationException when the new value is a different enum type from
        // Mask, so Flags and Mask always share one type.
        getAndvalidateType(value);
        SetProperty(ref _flags, value);
      }
    }

    private readonly Enum _originalFlags;

    /// <summary>
    /// The <c>enum Flags</c> as from server or another software.
    /// </summary>
    public Enum OriginalFlags
    {
      get { return _originalFlags; }
    }

    private readonly Enum _mask;

    /// <summary>
    /// Holds the enum mask used for viewing or editing.
    /// </summary>
    public Enum Mask
    {
      get { return _mask; }
    }

    /// <summary>
    /// The type that <see cref="Flags"/> and <see cref="Mask"/> are of.
    /// </summary>
    public Type EnumType { get; private set; }

    /// <summary>
    /// OriginalFlags is fixed at construction and later writes to Flags never change it. The
    /// strategies read their out-of-mask bits from OriginalFlags, not from Flags.
    /// </summary>
    public FlagsModel(Enum flags, Enum mask)
    {
      if (flags == null)
      {
        throw new ArgumentNullException("flags");
      }
      if (mask == null)
      {
        throw new ArgumentNullException("mask");
      }
      _flags = _originalFlags = flags;
      _mask = mask;
      // This runs after _mask is assigned because the type check reads _mask.
      EnumType = getAndvalidateType(flags);
    }

    private Type getAndvalidateType(Enum flags)
    {
      if (Equals(_mask.GetType(), flags.GetType()))
      {
        return _mask.GetType();
      }
      throw new InvalidOperationException(string.Format("When set, the {0} type must match the {1} type. {0}={2} but {1}={3}"
                                                      , "Mask", "Flags", _mask.GetType(), flags.GetType()));
    }

    public override string ToString()
    {
      // The original value is printed only when Flags differs from OriginalFlags.
      if (!Equals(Flags, OriginalFlags))
      {
        return string.Format("{0}: Flags={1}, Original={2}, Mask={3}", GetType().Name, Flags, OriginalFlags, Mask);
      }
      return string.Format("{0}: Flags={1}, Mask={2}", GetType().Name, Flags, Mask);
    }
  }
}
