/*
 * Bindable wrapper for an ElementFormatInfo. Name reads the wrapped info's Caption, and its setter
 * goes through the base SetProperty with that info and a Caption selector. Setting HasChanged
 * raises a change for Name and refreshes the parent CollectionView, so bound lists redraw, re-sort
 * and re-filter. TypeIconPath is worked out once from the element type. The subclass adds a
 * settable ImageSource that starts with the same icon path.
 */
using System.Diagnostics;
using System.Windows.Data;

using cyroRel.API;
using cyroRel.Utils;

using Nornenia.Unify.Common;

namespace cyroRel.Common.WPF.Visuals
{
    /// <summary>
    /// Wrapper for the <see cref="Nornenia.Unify.Common.ElementFormatInfo"/> for use with binding
    /// </summary>
    [DebuggerDisplay("ElementFormatInfoVisual: {Name} ({Count})")]
    public class ElementFormatInfoVisual : BaseNotifyPropertyChanged
    {
        private bool _hasChanged;
        private CollectionView _parent;
        private int _count;

        public bool HasChanged
        {
            get { return _hasChanged; }
            set
            {
                // Name and the refresh follow only when SetProperty reports a real change, which
                // avoids needless view refreshes.
                if (SetProperty(ref _hasChanged, value))
                {
                    RaisePropertyChanged("Name");
                    Parent?.Refresh();
                }
            }
        }

        public CollectionView Parent
        {
            get { return _parent; }
            set { SetProperty(ref _parent, value); }
        }


        public string Name
        {
            // A null wrapped info yields a null name instead of throwing.
            get { return ElementFormatInfo?.Caption; }
            set { SetProperty(ElementFormatInfo, _ => _.Caption, value); }
        }


        public int Count
        {
            get { return _count; }
            set { SetProperty(ref _count, value); }
        }

        public ElementFormatInfo ElementFormatInfo { get; }


        public ElementFormatInfoVisual(ElementFormatInfo elementFormatInfo)
        {
            ElementFormatInfo = elementFormatInfo;
            _hasChanged = false;
            // With a null info, default(ElementType) picks the icon, so construction still
            // succeeds.
            TypeIconPath = IconPaths.IconPathFromElementType(ElementFormatInfo?.ElementType ?? default(ElementType));
        }

        public string TypeIconPath { get;  }
    }

    public class ElementFormatInfoWithIconVisual : ElementFormatInfoVisual
    {
        private string _imageSource;
        public string ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        public ElementFormatInfoWithIconVisual(ElementFormatInfo efi) : base(efi)
        {
            // Here efi is dereferenced directly, so this subclass needs a non-null info, unlike
            // its base.
            _imageSource = IconPaths.IconPathFromElementType(efi.ElementType);
        }
    }
}
