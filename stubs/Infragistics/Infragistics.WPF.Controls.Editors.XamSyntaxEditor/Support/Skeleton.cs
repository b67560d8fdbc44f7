// Stand-in for the Infragistics XamSyntaxEditor support types and the TextDocument engine
// (Infragistics.WPF.Controls.Editors.XamSyntaxEditor), not served by any registry. Used by part 069.
namespace Infragistics
{
    using System;
    using System.Windows.Input;

    public interface ICommandTarget
    {
        object GetParameter(CommandSource source);
        bool SupportsCommand(ICommand command);
    }

    /// <summary>Tells command sources to re-query CanExecute.</summary>
    public static class CommandSourceManager
    {
        public static void NotifyCanExecuteChanged(Type commandType) => CommandManager.InvalidateRequerySuggested();

        public static void RegisterCommandTarget(ICommandTarget target)
        {
        }
    }

    /// <summary>Base of the Infragistics commands.</summary>
    public abstract class CommandBase : RoutedCommand
    {
        protected CommandBase(string name, Type ownerType) : base(name, ownerType) { }

        /// <summary>False when <paramref name="target"/> does not support this command.</summary>
        public virtual bool CanExecuteCommand(object target) => true;

        /// <summary>The command source that last executed this command.</summary>
        public CommandSource CommandSource { get; set; }
    }

    public class CommandSource
    {
        public ICommand Command { get; set; }
        public object Parameter { get; set; }
    }

    /// <summary>An event handler that does not keep its target alive.</summary>
    public class WeakEventHandler<TTarget, TSource, TArgs> where TTarget : class where TSource : class
    {
        private readonly WeakReference<TTarget> target;
        private readonly Action<TTarget, object, TArgs> onEvent;
        private Action<WeakEventHandler<TTarget, TSource, TArgs>, TSource> onDetach;
        private TSource source;

        public WeakEventHandler(TTarget target, TSource source, Action<TTarget, object, TArgs> onEvent, Action<WeakEventHandler<TTarget, TSource, TArgs>, TSource> onDetach)
        {
            this.target = new WeakReference<TTarget>(target);
            this.source = source;
            this.onEvent = onEvent;
            this.onDetach = onDetach;
        }

        /// <summary>Calls the handler, or detaches when the target is gone.</summary>
        public void OnEvent(object sender, TArgs args)
        {
            if (this.target.TryGetTarget(out var t))
                this.onEvent(t, sender, args);
            else
                this.Detach();
        }

        public void Detach()
        {
            var detach = this.onDetach;
            this.onDetach = null;
            if (detach != null && this.source != null)
                detach(this, this.source);
            this.source = null;
        }
    }

}

namespace Infragistics.Windows.Ime
{
    using System;
    using System.Windows;

    public interface IImeEditor
    {
        string DebugId { get; }
        FrameworkElement EditorElement { get; }
        ImeMessageHookMode ImeMessageHookMode { get; }
        ImeEditorHelperState ImeEditorHelperState { get; }
        Rect PreferredCompositionWindowRect { get; }
        int SelectionLength { get; }
        int SelectionStart { get; }
        int SelectionEnd { get; }
        void DeleteRange(int start, int length);
        void EnsureCaretIsVisible();
        Rect GetCandidateWindowExclusionRect(int compositionStartOffset, int compositionEndOffset);
        void InsertText(int offset, string text, bool advanceCaret, ImeClauseAdornmentStyle adornmentStyle);
        void OnCompositionStarting();
        void OnCompositionEnding(bool compositionDiscarded);
        Tuple<int, int> SetSelection(int start, int length);
    }

}

namespace Infragistics.Controls.Primitives
{
    using System.Windows.Controls;

    /// <summary>A content control that applies its LayoutTransform to the content's layout.</summary>
    public class LayoutTransformer : ContentControl
    {
        /// <summary>Applies the layout transform again (after the transform changed).</summary>
        public void ApplyLayoutTransform()
        {
            this.InvalidateMeasure();
        }
    }
}
