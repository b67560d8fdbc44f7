using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Callback type taking a mapped source document and the target element format. The obsolete
/// MoveDocument and CopyDocument accept it as an optional argument.
/// </summary>
public delegate void PreUpdateDocument(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat);
