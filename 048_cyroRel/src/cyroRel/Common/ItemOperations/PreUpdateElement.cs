using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Callback type taking a source element and an element format. The obsolete MoveElement accepts it
/// as an optional argument.
/// </summary>
public delegate void PreUpdateElement(HierarchyElement sourceElement, ElementFormat elementFormat);
