/*
 * Keeps a two-way link between an Infragistics combo editor's multi-selection and a bindable
 * SelectedAttributes collection of AttributeSelectionVisual items. When the combo loads, its
 * selection is filled from SelectedAttributes. After that, each selection change adds items to the
 * collection or removes them from it. Both handlers replace a null collection with an empty one
 * before using it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Controls.Editors.Primitives;

namespace cyroRel.Forms.Controls
{
  /// <summary>
  /// Interaction logic for AttributesSelectionCombo.xaml
  /// </summary>
  public partial class AttributesSelectionCombo : UserControl
  {
    public AttributesSelectionCombo()
    {
      // Gives each instance its own collection. Without this, every instance would share the
      // single default collection held in the property metadata.
      SetValue(SelectedAttributesProperty, new ObservableCollection<AttributeSelectionVisual>());
      InitializeComponent();
    }

    public static readonly DependencyProperty AvailableAttributesProperty =
      DependencyProperty.Register("AvailableAttributes",
                                   typeof(ObservableCollection<AttributeSelectionVisual>),
                                   typeof(AttributesSelectionCombo),
                                   new PropertyMetadata(new ObservableCollection<AttributeSelectionVisual>()));
    [Bindable(true)]
    public ObservableCollection<AttributeSelectionVisual> AvailableAttributes
    {
      get { return (ObservableCollection<AttributeSelectionVisual>)GetValue(AvailableAttributesProperty); }
      set { SetValue(AvailableAttributesProperty, value); }
    }
    public static readonly DependencyProperty SelectedAttributesProperty =
      DependencyProperty.Register("SelectedAttributes",
      typeof(ObservableCollection<AttributeSelectionVisual>),
      typeof(AttributesSelectionCombo),
      new PropertyMetadata(new ObservableCollection<AttributeSelectionVisual>()));
    [Bindable(true)]
    public ObservableCollection<AttributeSelectionVisual> SelectedAttributes
    {
      get { return (ObservableCollection<AttributeSelectionVisual>)GetValue(SelectedAttributesProperty); }
      set { SetValue(SelectedAttributesProperty, value); }
    }

    private void cbList_SelectionChanged(object sender, Infragistics.Controls.Editors.SelectionChangedEventArgs e)
    {
      // A binding may have set the property to null, so an empty collection replaces it before
      // adding or removing items.
      if (this.SelectedAttributes == null) this.SelectedAttributes = new ObservableCollection<AttributeSelectionVisual>();

      foreach (var item in e.AddedItems)
      {
        var att = item as AttributeSelectionVisual;
        // An item already in the collection is not added a second time, so a repeated "added"
        // report leaves one entry.
        if (!this.SelectedAttributes.Contains(att)) this.SelectedAttributes.Add(att);
      }
      foreach (var item in e.RemovedItems)
      {
        // Removing an item that is absent, or a null from a failed cast, leaves the collection
        // unchanged.
        this.SelectedAttributes.Remove(item as AttributeSelectionVisual);
      }
    }

    private void cbList_Loaded(object sender, RoutedEventArgs e)
    {
      var cb = sender as Infragistics.Controls.Editors.XamComboEditor;

      if (this.SelectedAttributes == null) this.SelectedAttributes = new ObservableCollection<AttributeSelectionVisual>();

      // Takes a snapshot before the combo is cleared, so edits made to SelectedAttributes while
      // the combo is emptied and refilled don't change what gets restored.
      AttributeSelectionVisual[] selectedAttributes = new AttributeSelectionVisual[this.SelectedAttributes.Count];
      this.SelectedAttributes.CopyTo(selectedAttributes, 0);

      cb.SelectedItems.Clear();
      foreach (var c in selectedAttributes)
      {
        cb.SelectedItems.Add(c);
      }
    }
  }


  public class AttributeSelectionVisual
  {
    public bool IsChecked { get; set; }
    public string Name { get; set; }
    public string NameCommon { get; set; }

    public AttributeSelectionVisual(string name, string nameCommon)
    {
      this.IsChecked = false;
      // For example, ("Length", "len") gives the Name "Length (len)", while NameCommon stays
      // "len".
      this.Name = String.Format("{0} ({1})", name, nameCommon);
      this.NameCommon = nameCommon;
    }
  }
}
