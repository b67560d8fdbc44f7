/*
 * Declares the contract for an element that holds child content elements. Through it, children can
 * be added, inserted at an index, removed or cleared, and the visuals of its lines can be listed.
 * It also exposes the host's layout plane and layout provider, and whether it is the root host.
 */
namespace Infragistics.Controls.Editors
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using Infragistics.Documents.RichText;
    using System.Windows.Media;
    using System.Windows.Markup;
    using System.Diagnostics.CodeAnalysis;

    #region IContentElementHost Interface

    internal interface IContentElementHost
    {
        #region Methods

        void AddChild(DependencyObject child);
        void InsertChild(int index, DependencyObject child);
        void ClearChildren();
        void RemoveChild(DependencyObject child);

        IEnumerable<Visual> GetLineVisuals();

        #endregion // Methods

        #region Properties 
        bool IsRootContentElementHost { get; }
        LayoutPlane LayoutPlane { get; }
        LayoutProvider LayoutProvider { get; }
        #endregion // Properties 
    }

    #endregion // IContentElementHost Interface
}
