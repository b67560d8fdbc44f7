using System.Reflection;
using System.Runtime.CompilerServices;
using cyroRel.API.IPC;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Nornenia.Unify.Common;
using XDMessaging.Messages;

namespace cyroRel.OutlookAddin.Tests;

// 003's browse command asks on the WhoIsAlive channel which client runs before it starts another: once started (the event step of
// ThisAddIn_Startup), the Outlook add-in answers on the client alive channel with "Outlook". The start also joins the ribbon the
// client drives (ISharedRibbon): ActivateIt brings the main explorer to the front, Restart has cyroRel.Sync restart Outlook.
public class ThisAddInStartTests
{
    // Outlook's objects as the add-in declares them: its NoPIA interfaces are its own types (no type equivalence off Windows), so each
    // stand-in is made at run time for the add-in's interface; the Application members the add-in binds by name are public here.
    public class Outlook : DispatchProxy
    {
        public readonly List<object> Windows = new();
        public int Activated;

        public object ActiveWindow() => null; // no Outlook window in front: the task pane is postponed

        protected override object Invoke(MethodInfo method, object[] args) => method.Name switch
        {
            "get_Count" => Windows.Count,
            "GetEnumerator" => Windows.GetEnumerator(),
            "Activate" => ++Activated,
            _ => throw new NotSupportedException(method.Name)
        };

        public static Outlook Make(string type) =>
            (Outlook)Create(typeof(ThisAddIn).Assembly.GetType("Microsoft.Office.Interop.Outlook." + type, true), typeof(Outlook));
    }

    // ThisAddIn_Startup's steps on the first explorer (its culture and WebView2 set-up need WPF): the ribbon Office asks for, Outlook's
    // application and explorers, then the wiring of the first explorer.
    private static UnifyRibbon Start(Outlook explorer)
    {
        var addIn = (ThisAddIn)RuntimeHelpers.GetUninitializedObject(typeof(ThisAddIn));
        var ribbon = (UnifyRibbon)((IAddInExtension)addIn).RequestService(typeof(IRibbonExtensibility).GUID);
        var explorers = Outlook.Make("Explorers");
        explorers.Windows.Add(explorer);
        typeof(ThisAddIn).GetField("Application", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addIn, Outlook.Make("Application"));
        typeof(ThisAddIn).GetField("_explorers", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(addIn, explorers);
        addIn.startupAddinOnFirstExplorer();
        return ribbon;
    }

    [Fact]
    public void After_the_start_the_add_in_answers_who_is_alive()
    {
        // the session's channels are shared by every process of the user: this test registers its listeners under its own folder
        Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory("cyroRelOutlookTests").FullName);
        // the VSTO runtime constructs the add-in; its constructor sets WinForms fields, which need the WindowsDesktop runtime
        var addIn = (ThisAddIn)RuntimeHelpers.GetUninitializedObject(typeof(ThisAddIn));
        addIn.registerForEvents();

        string[] answer = null;
        using var alive = new Helper(ChannelNames.ClientAliveChannelPrefix);
        alive.ListenerMessageReceived += (s, e) =>
        {
            if (e.DataGram is TypedDataGram<IPCMessage> gram && gram.Message?.Command == IPCMessageCommands.IsAlive)
                answer = gram.Message.Data;
        };
        using (var ping = new Helper())
            ping.SendCommandWithoutCheck(IPCMessageCommands.WhoIsAlive, null, ChannelNames.MakeLocalSessionName("WhoIsAlive"));
        for (int i = 0; i < 50 && answer == null; i++) Thread.Sleep(100);

        Assert.Equal(new[] { "Outlook" }, answer);
    }

    // 003's IPCListener asks for the front after it browsed to an item.
    [Fact]
    public void ActivateIt_brings_the_main_explorer_to_the_front()
    {
        var explorer = Outlook.Make("Explorer");
        var ribbon = Start(explorer);

        ribbon.OutlookRibbon.ActivateIt();

        Assert.Equal(1, explorer.Activated);
    }

    // 003's MainViewModel asks for the restart after a plug-in update; cyroRel.Sync is looked for beside the running program.
    [Fact]
    public void Restart_starts_cyroRel_Sync_with_restartOutlook()
    {
        var sync = Path.Combine(cyroRel.Common.CurrentDomainHelper.GetExecutableDirectory(), "cyroRel.Sync.exe");
        var arguments = Path.GetTempFileName();
        File.WriteAllText(sync, $"#!/bin/sh\necho \"$@\" > '{arguments}'\n");
        File.SetUnixFileMode(sync, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        try
        {
            cyroRel.API.Extensions.EnsureCommonServiceInitialized(); // as the start's Helper.InitializeCommonService does
            var ribbon = Start(Outlook.Make("Explorer"));

            ribbon.OutlookRibbon.Restart();
            for (int i = 0; i < 50 && new FileInfo(arguments).Length == 0; i++) Thread.Sleep(100);

            Assert.Equal("/restartOutlook", File.ReadAllText(arguments).Trim());
        }
        finally
        {
            File.Delete(sync);
            File.Delete(arguments);
        }
    }
}
