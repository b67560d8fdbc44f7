/*
 * Code-behind for a search-as-you-type result entry. It exposes TextToReplace as a bindable
 * dependency property whose default is an empty string, so XAML can bind or style it.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.ResultSAYT
{
  /// <summary>
  /// Interaction logic for ResultSAYTControl.xaml
  /// </summary>
  public partial class ResultSAYTControl : UserControl
  {
    #region TextToReplace DependencyProperty
    public static DependencyProperty TextToReplaceProperty =
        DependencyProperty.Register("TextToReplace", typeof(System.String), typeof(ResultSAYTControl), new PropertyMetadata(""));
    public System.String TextToReplace
    {
      get { return ((System.String)GetValue(TextToReplaceProperty)); }
      set { SetValue(TextToReplaceProperty, value); }
    }
    #endregion

    public ResultSAYTControl()
    {
      InitializeComponent();
    }
  }
}
