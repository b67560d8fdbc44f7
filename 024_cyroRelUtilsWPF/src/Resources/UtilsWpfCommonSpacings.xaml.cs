using System.Windows;

namespace cyroRel.Utils.WPF.Resources;

/// <summary>
/// Partial part of class created for strongly typed accessing elements from XAML without try-catch.
/// </summary>
/// <remarks>In fact, it is just wrapper around this class.</remarks>
public partial class UtilsWpfCommonSpacings
{
}
