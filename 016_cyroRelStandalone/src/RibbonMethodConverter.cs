using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace cyroRel.Standalone
{
  /// <summary>
  /// Binds a ribbon control of MainWindow.xaml to the getter methods of MainWindowViewModel that
  /// take the control's enum name (GetVisibleButton, GetLabelButton, GetImageButton, GetVisibleGroup,
  /// GetVisibleTab). MainWindow.UpdateVisibile/
  /// UpdateLabel/UpdateImage refresh these bindings by element name.
  /// </summary>
  public class RibbonMethodConverter : IValueConverter
  {
    public RibbonMethodKind Kind { get; set; }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value is not MainWindowViewModel vm || parameter is not string name)
        return DependencyProperty.UnsetValue;
      try
      {
        switch (Kind)
        {
          case RibbonMethodKind.ButtonVisible:
            return vm.GetVisibleButton(name) ? Visibility.Visible : Visibility.Collapsed;
          case RibbonMethodKind.GroupVisible:
            return vm.GetVisibleGroup(name) ? Visibility.Visible : Visibility.Collapsed;
          case RibbonMethodKind.TabVisible:
            return vm.GetVisibleTab(name) ? Visibility.Visible : Visibility.Collapsed;
          case RibbonMethodKind.ButtonLabel:
            return vm.GetLabelButton(name);
          case RibbonMethodKind.ButtonImage:
            var uri = vm.GetImageButton(name);
            return string.IsNullOrEmpty(uri) ? DependencyProperty.UnsetValue : new BitmapImage(new Uri(uri, UriKind.RelativeOrAbsolute));
        }
      }
      catch (KeyNotFoundException)
      {
        // no label/image set for this button (only the custom buttons get one): keep the XAML default
      }
      return DependencyProperty.UnsetValue;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
      => throw new NotSupportedException();
  }

  public enum RibbonMethodKind
  {
    ButtonVisible,
    ButtonLabel,
    ButtonImage,
    GroupVisible,
    TabVisible,
  }
}
