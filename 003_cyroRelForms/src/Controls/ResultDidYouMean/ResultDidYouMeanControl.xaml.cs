/*
 * Code-behind for a WPF user control that loads its XAML and exposes one bindable string,
 * TextToReplace.
 */
using System.Windows;
using System.Windows.Controls;
using cyroRel.Utils.WPF;


namespace cyroRel.Forms.Controls.ResultDidYouMean
{
  /// <summary>
  /// Interaction logic for ResultDidYouMeanControl.xaml
  /// </summary>
  public partial class ResultDidYouMeanControl : UserControl
  {
    /// <summary>
    /// Registered as a dependency property so XAML can bind to it; when nothing is set, it reads as
    /// an empty string.
    /// </summary>
    public static DependencyProperty TextToReplaceProperty = DependencyProperty.Register("TextToReplace", typeof(string), typeof(ResultDidYouMeanControl), new PropertyMetadata(""));
    public string TextToReplace
    {
      get { return (string)GetValue(TextToReplaceProperty); }
      set { SetValue(TextToReplaceProperty, value); }
    }
    public ResultDidYouMeanControl()
    {
      InitializeComponent();
    }
  }
}
