/*
 * Bindable list entry for an element type that shows the type's text with an optional count and a
 * fixed icon path. Setting Count raises a change for Name, so a bound label updates with it.
 */
using Nornenia.Unify.Common;

using Prism.Mvvm;

using cyroRel.API;
using cyroRel.Common.Resources;

namespace cyroRel.Common.WPF.Visuals
{
    public class ElementTypeVisual : BindableBase
    {
        private int _count;

        public ElementType Type { get; }

        public string Name
        {
            get
            {
                // If Count is 3, Name is the type's text followed by " (3)"; if Count is 0 or
                // negative, Name is the text alone.
                if (Count > 0)
                {
                    return string.Format("{0} ({1})", Type.ValueFromElementType(), Count);
                }
                else
                {
                    return Type.ValueFromElementType();
                }
            }
        }

        public int Count
        {
            get { return _count; }
            set
            {
                if (SetProperty(ref _count, value)) RaisePropertyChanged(nameof(Name));
            }
        }

        public string IconPath { get; }

        public ElementTypeVisual(ElementType type)
        {
            Type = type;
            IconPath = IconPaths.IconPathFromElementType(type);
        }
    }
}
