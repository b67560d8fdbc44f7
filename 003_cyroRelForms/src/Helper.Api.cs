using System;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using cyroRel.API;
using cyroRel.Common.WPF.CommonServices;
using Infragistics.Windows.Editors;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Serilog;

namespace cyroRel.Forms
{
  /// <summary>
  /// The members of cyroRel.Forms.Helper that need cyroRel.API (035), the 004
  /// cyroRel.Common.WPF.Helper or the Infragistics editors (see Helper.cs).
  /// </summary>
  public static partial class Helper
  {
    /// <summary>
    /// Host start-up (016 App, 049 App, 060 ThisAddIn): remembers the UI dispatcher and registers
    /// this library's icon reader, message boxes and window owner lookup with CommonService (only
    /// those not registered yet). Returns the dispatcher helper's result (false for a null
    /// dispatcher, as the Outlook add-in passes before its pane exists).
    /// </summary>
    public static bool InitializeCommonService(Dispatcher dispatcher)
    {
      if (dispatcher != null)
        CurrentDispatcher = dispatcher;
      return dispatcher.InitializeCommonService(
        () => new IconReaderServiceImplementation(),
        () => new MessageBoxHelperService(),
        () => new WindowHelperService());
    }

    public static bool IsInDesignMode() => cyroRel.Common.WPF.Helper.IsInDesignMode();

    public static bool IsOutlookOpen() => cyroRel.Common.WPF.Helper.IsOutlookOpen();

    public static XamDateTimeEditor FixCalendar(XamDateTimeEditor editor) => cyroRel.Common.WPF.Helper.FixCalendar(editor);
  }
}
