using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Infragistics.Controls.Charts.Primitives
{
    /// <summary>
    /// Visual component that displays the content of a diagram item.
    /// </summary>
    public class DiagramItemContentPresenter : ContentPresenter
    {
        /// <summary>
        /// provides logic for retrieving the <see cref="DataTemplate"/> for the <see cref="DataTemplate.DataType" />.
        /// </summary>
        /// <returns></returns>
        public DataTemplate GetDataTypeTemplate()
        {
            // The chosen template may be null, and this line dereferences it without a check.
            DataTemplate result = base.ChooseTemplate();
            // Only a template chosen by DataType is returned; any other template gives null.
            if (result.DataType as Type == null)
                return null;

            return result;
        }
    }
}
