/*
 * Keeps a list of element formats, the distinct element types found in it, a filtered view of the
 * formats, and a selected type and format consistent with one another inside a WPF user control.
 * Assigning AllElementFormats cleans the array, rebuilds FilteredElementFormats and ElementTypes
 * from it, and then restores the previous type and format selection where they still exist.
 * Changing SelectedElementType refilters the view; if the selected format belongs to another type,
 * it is replaced with the first format of the new type. Changing SelectedElementFormat moves
 * SelectedElementType to that format's type. These callbacks set each other's properties and
 * settle once type and format agree or one of them is null.
 */
using cyroRel.Common.WPF.Visuals;
using Nornenia.Unify.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace cyroRel.Common.WPF.Controls
{
    // Interaction logic for ElementFormatSelection.xaml

    public partial class ElementFormatSelection : UserControl
    {
        /// <summary>
        /// Width of the label column, defaulting to Auto; any change re-measures and re-arranges
        /// this control and its parent.
        /// </summary>
        public static readonly DependencyProperty LabelWidthProperty =
            DependencyProperty.Register(
                nameof(LabelWidth),
                typeof(GridLength),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(
                    GridLength.Auto,
                    FrameworkPropertyMetadataOptions.AffectsMeasure |
                    FrameworkPropertyMetadataOptions.AffectsArrange |
                    FrameworkPropertyMetadataOptions.AffectsParentMeasure |
                    FrameworkPropertyMetadataOptions.AffectsParentArrange |
                    FrameworkPropertyMetadataOptions.AffectsRender));
        public GridLength LabelWidth
        {
            get => (GridLength) GetValue(LabelWidthProperty);
            set => SetValue(LabelWidthProperty, value);
        }

        /// <summary>
        /// Full list of formats to choose from. A null array or null entries are never kept: the
        /// change callback replaces them and assigns the property again.
        /// </summary>
        public static readonly DependencyProperty AllElementFormatsProperty =
            DependencyProperty.Register(
                nameof(AllElementFormats),
                typeof(ElementFormatInfoVisual[]),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(
                    null,
                    new PropertyChangedCallback(allElementFormatsChanged)));
        public ElementFormatInfoVisual[] AllElementFormats
        {
            get => (ElementFormatInfoVisual[])GetValue(AllElementFormatsProperty);
            set => SetValue(AllElementFormatsProperty, value);
        }
        /// <summary>
        /// Each static callback like this one forwards the old and new values to the instance
        /// method of the same name, cast to the property's type.
        /// </summary>
        private static void allElementFormatsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementFormatSelection elementFormatSelection)
                elementFormatSelection.allElementFormatsChanged(e.OldValue as ElementFormatInfoVisual[], e.NewValue as ElementFormatInfoVisual[]);
        }

        /// <summary>
        /// The default is the list returned for ElementType.Plate. It is computed once at
        /// registration and, like any reference-type metadata default, shared by all instances
        /// until ElementTypes is assigned; the change callback does not run for it.
        /// </summary>
        public static readonly DependencyProperty ElementTypesProperty =
            DependencyProperty.Register(
                nameof(ElementTypes),
                typeof(ElementTypeVisual[]),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(
                    ElementFormatHelper.GetElementTypeVisuals(ElementType.Plate),
                    new PropertyChangedCallback(elementTypesChanged)));
        public ElementTypeVisual[] ElementTypes
        {
            get => (ElementTypeVisual[])GetValue(ElementTypesProperty);
            set => SetValue(ElementTypesProperty, value);
        }
        private static void elementTypesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementFormatSelection elementFormatSelection)
                elementFormatSelection.elementTypesChanged(e.OldValue as ElementTypeVisual[], e.NewValue as ElementTypeVisual[]);
        }

        /// <summary>
        /// Two-way by default, so a binding receives types chosen here, for example after a format
        /// of another type is selected.
        /// </summary>
        public static readonly DependencyProperty SelectedElementTypeProperty =
            DependencyProperty.Register(
                nameof(SelectedElementType),
                typeof(ElementTypeVisual),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(selectedElementTypeChanged)));
        public ElementTypeVisual SelectedElementType
        {
            get => (ElementTypeVisual)GetValue(SelectedElementTypeProperty);
            set => SetValue(SelectedElementTypeProperty, value);
        }
        private static void selectedElementTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementFormatSelection elementFormatSelection)
                elementFormatSelection.selectedElementTypeChanged(e.OldValue as ElementTypeVisual, e.NewValue as ElementTypeVisual);
        }
        /// <summary>
        /// View over AllElementFormats that selectedElementTypeChanged narrows to the selected
        /// type; null until AllElementFormats is first assigned.
        /// </summary>
        public static readonly DependencyProperty FilteredElementFormatsProperty =
            DependencyProperty.Register(
                nameof(FilteredElementFormats),
                typeof(ICollectionView),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(null));
        public ICollectionView FilteredElementFormats
        {
            get => (ICollectionView)GetValue(FilteredElementFormatsProperty);
            set => SetValue(FilteredElementFormatsProperty, value);
        }

        /// <summary>
        /// Two-way by default; null when no format of the selected type exists.
        /// </summary>
        public static readonly DependencyProperty SelectedElementFormatProperty =
            DependencyProperty.Register(
                nameof(SelectedElementFormat),
                typeof(ElementFormatInfoVisual),
                typeof(ElementFormatSelection),
                new FrameworkPropertyMetadata(
                    null,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    new PropertyChangedCallback(selectedElementFormatChanged)));
        public ElementFormatInfoVisual SelectedElementFormat
        {
            get => (ElementFormatInfoVisual)GetValue(SelectedElementFormatProperty);
            set => SetValue(SelectedElementFormatProperty, value);
        }
        private static void selectedElementFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ElementFormatSelection elementFormatSelection)
                elementFormatSelection.selectedElementFormatChanged(e.OldValue as ElementFormatInfoVisual, e.NewValue as ElementFormatInfoVisual);
        }

        public ElementFormatSelection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null array becomes an empty one and null entries are dropped. In either case the
        /// cleaned array is assigned back, which re-enters this method once with valid input and
        /// does the real work there.
        /// </summary>
        private void allElementFormatsChanged(ElementFormatInfoVisual[] oldValue, ElementFormatInfoVisual[] newValue)
        {
            bool goAgain = false;
            if (newValue == null)
            {
                newValue = new ElementFormatInfoVisual[] { };
                goAgain = true;
            }

            if (newValue.Any(a => a == null))
            {
                newValue = newValue.Where(a => a != null).ToArray();
                goAgain = true;
            }

            if (goAgain)
            {
                AllElementFormats = newValue;
            }
            else
            {
                // Captured before ElementTypes and SelectedElementType are reassigned below,
                // because those assignments run callbacks that can change both selections.
                var selectedType = SelectedElementType;
                var selectedFormat = SelectedElementFormat;

                // The new view starts without a filter; selectedElementTypeChanged installs one
                // when SelectedElementType changes further down.
                FilteredElementFormats = CollectionViewSource.GetDefaultView(newValue);

                // Distinct types present in the formats, ordered by numeric enum value, skipping
                // formats with no info or no type. Example: formats typed 3, 1, 3 give types 1, 3.
                var elementTypes =
                    newValue.Select(a => a?.ElementFormatInfo?.ElementType).
                    Where(a => a.HasValue).
                    Select(a => a.Value).
                    Distinct().
                    OrderBy(a => (int)a).
                    ToArray();
                // Assigning ElementTypes runs elementTypesChanged, which may already switch
                // SelectedElementType to the first entry.
                ElementTypes =
                    elementTypes.Select(a => new ElementTypeVisual(a)).
                    ToArray();
                // Keeps the previous type if it still occurs, otherwise takes the first type, or
                // null when the list is empty.
                SelectedElementType =
                    ElementTypes.FirstOrDefault(a => a.Type==selectedType?.Type) ??
                    ElementTypes.FirstOrDefault();

                // The previous format is matched by both id and category; failing that, the first
                // format of the selected category is taken, which may be null.
                SelectedElementFormat =
                    newValue.FirstOrDefault(a => a?.ElementFormatInfo?.FormatId == selectedFormat?.ElementFormatInfo?.FormatId && a?.ElementFormatInfo?.ElementType == selectedFormat?.ElementFormatInfo?.ElementType) ??
                    newValue.FirstOrDefault(a => a?.ElementFormatInfo?.ElementType == SelectedElementType?.Type);
            }
        }

        /// <summary>
        /// Null is replaced by the list GetElementTypeVisuals returns for null, and null entries
        /// are dropped; the cleaned array is assigned back and handled on the re-entry.
        /// </summary>
        private void elementTypesChanged(ElementTypeVisual[] oldValue, ElementTypeVisual[] newValue)
        {
            bool goAgain = false;
            if (newValue == null)
            {
                newValue = ElementFormatHelper.GetElementTypeVisuals(null);
                goAgain = true;
            }

            if (newValue.Any(a => a == null))
            {
                newValue = newValue.Where(a => a != null).ToArray();
                goAgain = true;
            }

            if (goAgain)
            {
                ElementTypes = newValue;
            }
            else
            {
                // The selection changes only when no entry has its Type, which includes the case
                // where nothing is selected. It then becomes the first entry, or null for an empty
                // list.
                if (!newValue.Any(e => e?.Type == SelectedElementType?.Type))
                    SelectedElementType = newValue?.FirstOrDefault();
            }
        }

        private void selectedElementTypeChanged(ElementTypeVisual oldValue, ElementTypeVisual newValue)
        {
            var selectedType = newValue;
            var selectedFormat = SelectedElementFormat;

            // Assigning Filter makes the view re-evaluate its items. Each lambda captures
            // selectedType, so every type change installs a new filter. A null type shows every
            // format.
            if (FilteredElementFormats != null)
            {
                if (selectedType == null)
                    FilteredElementFormats.Filter = (item) =>
                    {
                        return true;
                    };
                else
                    FilteredElementFormats.Filter = (item) =>
                    {
                        return
                            (selectedType.Type == (item as ElementFormatInfoVisual)?.ElementFormatInfo?.ElementType);
                    };
            }

            // When the current format belongs to another type, the first format of the new type is
            // taken, or null if there is none. The resulting selectedElementFormatChanged then
            // sees matching types or a null format and changes nothing further.
            if (selectedFormat != null && selectedType != null)
            {
                var selectedFormatType = selectedFormat.ElementFormatInfo?.ElementType;
                var selectedTypeType = selectedType.Type;

                if (selectedFormatType != selectedTypeType)
                    SelectedElementFormat =
                        AllElementFormats?.FirstOrDefault(e =>
                            selectedTypeType == e?.ElementFormatInfo?.ElementType
                        );
            }
        }

        /// <summary>
        /// Counterpart of selectedElementTypeChanged: a format of another type pulls
        /// SelectedElementType to that type. If ElementTypes has no such entry, the type becomes
        /// null, which removes the filter.
        /// </summary>
        private void selectedElementFormatChanged(ElementFormatInfoVisual oldValue, ElementFormatInfoVisual newValue)
        {
            var selectedFormat = newValue;
            var selectedType = SelectedElementType;

            if (selectedType != null && selectedFormat != null)
            {
                var selectedFormatType = selectedFormat.ElementFormatInfo?.ElementType;
                var selectedTypeType = selectedType?.Type;

                if (selectedFormatType != selectedTypeType)
                    SelectedElementType =
                        ElementTypes?.FirstOrDefault(a =>
                            selectedFormatType == a?.Type
                        );
            }
        }
    }
}
