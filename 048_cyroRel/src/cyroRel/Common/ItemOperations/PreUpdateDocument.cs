using Nornenia.Unify.Common;
using Nornenia.Unify.WebGui.Common.Dto;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Receives the already mapped source document together with the target format before the update.
/// </summary>
public delegate void PreUpdateDocument(HierarchyDocument mappedSourceDocument, ElementFormat targetElementFormat);
