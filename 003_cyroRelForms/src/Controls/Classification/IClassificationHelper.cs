/*
 * Yields the classification plugins initialized for an element format and a UI state.
 */
using cyroRel.API;
using System.Runtime.CompilerServices;

namespace cyroRel.Forms.Controls.Classification;
public interface IClassificationHelper
{
    /// <summary>
    /// When methodName is omitted, the compiler fills it with the calling member's name.
    /// </summary>
    public IEnumerable<IClassification> GetInitializedPlugins(ElementFormat elementFormat, IUIStateService uiState, bool breakOnFirstError, [CallerMemberName] string methodName = null);
}
