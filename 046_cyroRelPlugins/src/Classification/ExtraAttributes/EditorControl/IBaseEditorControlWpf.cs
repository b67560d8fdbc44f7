/*
 * Lets a WPF editor control receive the BaseEditorControl it works with.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.Classification.ExtraAttributes.EditorControl
{
    public interface IBaseEditorControlWpf
    {
        void SetBase(BaseEditorControl baseEditorControl);
    }
}
