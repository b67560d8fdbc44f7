namespace Infragistics.Controls.Primitives
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Provides a ContentControl that applies a <see cref="System.Windows.Media.Transform"/> to the content using its control template parts.
    /// This allows items to be transformed but still be part of the normal layout pass of the container.
    /// </summary>
    [TemplatePart(Name = TransformRootName, Type = typeof(Grid))]
    [TemplatePart(Name = PresenterName, Type = typeof(ContentPresenter))]
    public sealed class LayoutTransformer : ContentControl
    {
        #region Constants

        private const string TransformRootName = "TransformRoot";
        private const string PresenterName = "Presenter";

        #endregion //Constants

        #region Constructor
        /// <summary>
        /// Creates an instance of the <see cref="LayoutTransformer"/> control.
        /// </summary>
        public LayoutTransformer()
            : base()
        {
            this.DefaultStyleKey = typeof(LayoutTransformer);
            // The control is a layout wrapper and does not take keyboard focus.
            this.IsTabStop = false;
        }
        #endregion //Constructor
    }
}
