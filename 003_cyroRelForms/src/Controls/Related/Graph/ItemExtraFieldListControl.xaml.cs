/*
 * Backs a WPF user control that lists a document's extra fields, and supplies design data for it:
 * a root-type document visual with three extra fields, the middle one marked not visible, so the
 * designer shows both visible and hidden entries.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using cyroRel.Forms.Controls.FullTextResult;

// ReSharper disable once CheckNamespace

namespace cyroRel.Forms.Controls.Related.Graph;

public partial class ItemExtraFieldListControl : UserControl
{
    public ItemExtraFieldListControl()
    {
        InitializeComponent();
    }

}

public class ItemExtraFieldListControlDesignViewModel : HierarchyDocumentVisualWithChildren
{
    /// <summary>
    /// The true flag turns any call from compiled code into a build error, so only the XAML
    /// designer is meant to create this object. The two null arguments mean the visual has no
    /// caption and no item URI.
    /// </summary>
    [Obsolete("Design data ctor", true)]
    public ItemExtraFieldListControlDesignViewModel() : base(null, null, RelationType.Root)
    {
        ExtraFields =
        [
            new SearchResultItemExtraFieldViewModel
            {
                Caption = "Text 2",
                FormattedValue = "Value 002",
                Value = "any not null value or IsVisible gets false",
                Visible = true,
            },
            new SearchResultItemExtraFieldViewModel
            {
                Caption = "Hidden Text",
                FormattedValue = "hidden",
                Value = "any not null value or IsVisible gets false",
                Visible = false,
            },
            new SearchResultItemExtraFieldViewModel
            {
                Caption = "Text 3",
                FormattedValue = "text3@my.com",
                Value = "any not null value or IsVisible gets false",
                Visible = true,
            },
        ];
    }
}
