/*
 * Extension method on a Dispatcher that prepares the dispatcher helper, makes sure the API's
 * common service is set up, and then fills each empty CommonService slot from its factory. A
 * factory is invoked only while its slot is empty, and a null factory or a null result leaves the
 * slot empty. The return value reflects only the dispatcher helper setup.
 */
using cyroRel.Common.WPF.CommonServices;
using Serilog;
using System;
using System.Windows.Threading;

namespace cyroRel.Common.WPF.CommonServices;

public static class CommonServiceInitializer
{
  private readonly static Serilog.ILogger _log = Serilog.Log.ForContext(typeof(CommonServiceInitializer));

  public static bool InitializeCommonService(this Dispatcher dispatcher,
    Func<IIconReader> iconReader = null,
    Func<IMessageBoxHelper> messageBoxHelper = null,
    Func<IWindowHelper> windowHelper = null
   )
  {
    // With a null dispatcher, helper setup is skipped and the method reports false, but the
    // service slots below are still filled.
    bool ret = dispatcher?.InitializeDispatcherHelper() ?? false;

    cyroRel.API.Extensions.EnsureCommonServiceInitialized();

    // An instance that is already registered wins and its factory is not even called, so repeated
    // calls keep the first registration.
    if (!CommonService.HasIconReader)
    {
      var ir = iconReader?.Invoke();
      if (ir != null)
      {
        CommonService.SetIconReader(ir);
        _log.Debug("Initialized IconReader with {IconReaderType}", ir?.GetType());
      }
    }
    if (!CommonService.HasMessageBoxHelper)
    {
      var mbh = messageBoxHelper?.Invoke();
      if (mbh != null)
      {
        CommonService.SetMessageBoxHelper(mbh);
        _log.Debug("Initialized MessageBoxHelper with {MessageBoxHelperType}", mbh?.GetType());
      }
    }
    if (!CommonService.HasWindowHelper)
    {
      var wh = windowHelper?.Invoke();
      if (wh != null)
      {
        CommonService.SetWindowHelper(wh);
        _log.Debug("Initialized WindowHelper with {WindowHelperType}", wh?.GetType());
      }
    }

    return ret;
  }
}
