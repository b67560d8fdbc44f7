/*
 * Splits validity and dirty state into a read side that raises property-changed notifications and
 * a write-only side.
 */
using System.ComponentModel;

namespace cyroRel.Forms.Controls.Classification;

public interface IChangesGetter : INotifyPropertyChanged {
    bool IsValid { get; }
    bool IsDirty { get; }
}
public interface IChangesSetter {
    bool IsValid { set; }
    bool IsDirty { set; }
}
