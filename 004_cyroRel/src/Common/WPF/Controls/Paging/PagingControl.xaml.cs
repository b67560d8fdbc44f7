/*
 * User control exposing a PagingModel dependency property. On each change, the callback caches the
 * new model in a field and makes it the DataContext of the named panel, so the panel's bindings
 * follow the model.
 */
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Common.WPF.Controls.Paging;

/// <summary>
/// Interaction logic for PagingControl.xaml
/// </summary>
public partial class PagingControl : UserControl
{
  public static readonly DependencyProperty PagingModelProperty =
    DependencyProperty.Register("PagingModel", typeof(PagingModel), typeof(PagingControl), new PropertyMetadata(null, (d, e) => (d as PagingControl)?.PagingModelChanged(e.OldValue as PagingModel, e.NewValue as PagingModel)));

  private PagingModel _pagingModel;

  /// <summary>
  /// The getter prefers the cached field and falls back to the stored property value only while the
  /// field is null.
  /// </summary>
  public PagingModel PagingModel { get => _pagingModel ?? (PagingModel)GetValue(PagingModelProperty); set => SetValue(PagingModelProperty, value); }

  public PagingControl()
  {
    InitializeComponent();
  }

  private void PagingModelChanged(PagingModel oldModel, PagingModel newModel) => panel.DataContext = _pagingModel = newModel;
}
