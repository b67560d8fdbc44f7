namespace cyroRel.Forms.Controls.List;

/// <summary>
/// Flags for list auto-selection; value zero names no member.
/// </summary>
[Flags]
public enum ListViewModelMode
{
    AutoSelectNone    = 1,
    AutoSelectFirst   = 2
}
