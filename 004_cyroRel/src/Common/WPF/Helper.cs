namespace cyroRel.Common.WPF
{
    using System;
    using System.Diagnostics;
    using System.Security.Principal;
    using Infragistics.Windows.Editors;
    using cyroRel.Utils;
    using cyroRel.Utils.WPF;
    using Serilog;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Threading;
    using System.Linq;

    // You can use a static class to create extensions methods that operate on a type that you specify as the first parameter. 
    // The class that implements the extension methods must be visible to client code.
    public static class Helper
    {
        /// <summary>
        /// Checks if UI is run in design mode
        /// </summary>
        /// <returns>True if in design mode</returns>
        public static bool IsInDesignMode()
        {
            // Always false, so IsInRuntimeMode always returns true.
            return false; // DESIGN MODE in this class IS NOT SUPPORTED
        }

        /// <summary>
        /// Checks if UI runs production mode.
        /// </summary>
        /// <returns>True if in runtime mode.</returns>
        /// Helper function, may be like that:
        /// <code>
        /// if(Helper.IsInRuntimeMode()){.......}
        /// </code>
        public static bool IsInRuntimeMode() => !IsInDesignMode();

        /// <summary>
        /// Checks if the application is running by outlook.
        /// </summary>
        /// <returns>True if running by outlook.</returns>
        public static bool RunningByOutlook()
        {
            // ProcessName has no ".exe" suffix, and == compares ordinally with case, so "outlook"
            // would not match.
            return Process.GetCurrentProcess().ProcessName == "OUTLOOK";
        }

        /// <summary>
        /// Checks if outlook is open.
        /// </summary>
        /// <returns>True if outlook is open</returns>
        public static bool IsOutlookOpen()
        {
            // Counts only processes in the current session, so Outlook running for another user on
            // the same machine is ignored.
            Process currentProcess = Process.GetCurrentProcess();
            var mySessionID = currentProcess.SessionId;
            return System.Diagnostics.Process.GetProcessesByName("OUTLOOK").Count(p => p.SessionId == mySessionID) > 0;
        }

#pragma warning disable CA1062 // Validate arguments of public methods
        /// <summary>
        /// Initializes the DispatcherHelper.
        /// Within a dll the dispatcher will be initialized by the program because the program has a property that holds the dispatcher.
        /// Within the program, call this extension method whit a reference to the dispatcher after opening the main view.
        /// </summary>
        /// <param name="dispatcher">A reference to the running dispatcher</param>
        /// <returns>true if successfull</returns>
        public static bool InitializeDispatcherHelper(this Dispatcher dispatcher)
        {
            // Returns false for null instead of throwing.
            if (dispatcher == null)
            {
                return false;
            }
            else if (DispatcherHelper.HasDispatcher)
            {
                // No exception would be better, but when the program starts, the main dispatcher is overwritten with null
                if (DispatcherHelper.UIDispatcher.DispatcherInstance() == dispatcher)  // avoid a dipatcherHelpr exception.
                {
                    // Registering the same dispatcher again does nothing and returns false. A
                    // different one throws, so only the first registration can succeed.
                    return false;
                }
                throw new InvalidOperationException("Trying to change the UIDispatcher.");
            }
            else
            {
                DispatcherHelper.InitializeUIDispatcher(WpfDispatcher.Create(dispatcher));
            }
            return true;
        }
#pragma warning restore CA1062 // Validate arguments of public methods

        /// <summary>
        /// WPF elements default to the en-US language. Setting both the format provider and the
        /// Language makes date text and the calendar follow the current culture. Null passes
        /// through unchanged, which allows chaining.
        /// </summary>
        public static XamDateTimeEditor FixCalendar(this XamDateTimeEditor xamlDateTimeEditor)
        {
            if (xamlDateTimeEditor != null)
            {
                CultureInfo ci = CultureInfo.CurrentCulture;
                xamlDateTimeEditor.FormatProvider = ci;
                xamlDateTimeEditor.Language = XmlLanguage.GetLanguage(ci.IetfLanguageTag);
            }
            return xamlDateTimeEditor;
        }

        public static CultureInfo CurrentCulture => CultureInfo.CurrentCulture;

        public static XmlLanguage CurentXmlLanguage => XmlLanguage.GetLanguage(CurrentCulture.IetfLanguageTag);
    }
}
