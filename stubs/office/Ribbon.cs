// Stand-in for office.dll (Microsoft.Office.Core): the Fluent ribbon interfaces Office hands to / asks of an add-in. Office itself implements IRibbonUI and IRibbonControl.
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    /// <summary>Implemented by the add-in: Office asks it for the ribbon XML of a ribbon id.</summary>
    [ComVisible(true), Guid("000C0396-0000-0000-C000-000000000046")]
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    /// <summary>Handed to the onLoad callback; Invalidate makes Office query every callback again.</summary>
    [ComVisible(true), Guid("000C03A7-0000-0000-C000-000000000046")]
    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    /// <summary>The control a callback is called for.</summary>
    [ComVisible(true), Guid("000C0395-0000-0000-C000-000000000046")]
    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }
}

namespace Microsoft.Office.Core
{
    /// <summary>Where a custom task pane is docked.</summary>
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft = 0,
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2,
        msoCTPDockPositionBottom = 3,
        msoCTPDockPositionFloating = 4,
    }
}
