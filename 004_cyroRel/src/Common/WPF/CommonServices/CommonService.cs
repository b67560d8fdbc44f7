/*
 * Static registry that holds at most one icon reader, one message box helper and one window
 * helper. Each service has a Has check, a setter and a getter that throws
 * InvalidOperationException when nothing is registered, so callers either test Has first or accept
 * the exception. Setters overwrite any earlier instance without checks. Only the message box
 * helper can be set from outside this assembly; the other two setters are internal.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using cyroRel.Common.WPF.CommonServices;

namespace cyroRel.Common.WPF.CommonServices
{
  public static class CommonService
  {
    private static IIconReader _iconReader = null;
    private static IMessageBoxHelper _messageBoxHelper = null;
    private static IWindowHelper _windowHelper = null;

    public static bool HasIconReader => _iconReader != null;
    internal static void SetIconReader(IIconReader newValue) => _iconReader = newValue;
    public static IIconReader IconReader
    {
      // A missing registration is reported by throwing, never by returning null.
      get => _iconReader ?? throw new InvalidOperationException($"No {nameof(IconReader)} instance registered!");
    }


    public static bool HasMessageBoxHelper => _messageBoxHelper != null;
    public static void SetMessageBoxHelper(IMessageBoxHelper newValue) => _messageBoxHelper = newValue;
    public static IMessageBoxHelper MessageBoxHelper
    {
      get => _messageBoxHelper ?? throw new InvalidOperationException($"No {nameof(MessageBoxHelper)} instance registered!");
    }

    public static bool HasWindowHelper => _windowHelper != null;
    internal static void SetWindowHelper(IWindowHelper newValue) => _windowHelper = newValue;
    public static IWindowHelper WindowHelper
    {
      get => _windowHelper ?? throw new InvalidOperationException($"No {nameof(WindowHelper)} instance registered!");
    }
  }
}
