// Example host of 060 cyroRel.OutlookAddin: does the VSTO runtime's part up to Startup. It creates the add-in with the Outlook
// Application as host item, calls Initialize, asks for the ribbon (GetCustomUI), calls FinishInitialization (ThisAddIn_Startup:
// common services, culture, the task pane with 003's MainView on the first explorer, the window/sent-mail/Quit events, the WhoIsAlive
// listener and the server-change title) and, on Enter, OnShutdown. Needs Windows and a running Outlook.
using System;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;

namespace cyroRel.OutlookAddin.Example
{
    internal static class Program
    {
        /// <summary>The host items the runtime hands to the add-in: an Outlook add-in has one, Outlook's Application.</summary>
        private sealed class HostItems : IServiceProvider
        {
            private readonly object _application;
            public HostItems(object application) { _application = application; }
            public object GetService(Type serviceType) => _application;
        }

        [STAThread]
        private static int Main()
        {
            var outlook = Activator.CreateInstance(Type.GetTypeFromProgID("Outlook.Application", true));
            var host = new HostItems(outlook);

            var addIn = new ThisAddIn(new DefaultFactory(), host);
            IEntryPoint entry = addIn;
            entry.Initialize(host);
            var ribbon = (IRibbonExtensibility)((IAddInExtension)addIn).RequestService(typeof(IRibbonExtensibility).GUID);
            var ids = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer")).Descendants().Select(d => (string)d.Attribute("id")).Where(id => id != null);
            Console.WriteLine("GetCustomUI: " + string.Join(", ", ids));
            entry.InitializeDataBindings();
            entry.FinishInitialization();
            Console.WriteLine($"Started; task pane: {addIn.TaskPane?.Title ?? "(postponed until the main explorer is active)"}. Enter ends the add-in.");
            Console.ReadLine();
            entry.OnShutdown();
            return 0;
        }
    }
}
