using cyroRel.API.IPC;
using Nornenia.Unify.Common;
using XDMessaging.Messages;

namespace cyroRel.OutlookAddin.Tests;

// 003's browse command asks on the WhoIsAlive channel which client runs before it starts another: once started (the event step of
// ThisAddIn_Startup), the Outlook add-in answers on the client alive channel with "Outlook".
public class ThisAddInStartTests
{
    [Fact]
    public void After_the_start_the_add_in_answers_who_is_alive()
    {
        // the session's channels are shared by every process of the user: this test registers its listeners under its own folder
        Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory("cyroRelOutlookTests").FullName);
        // the VSTO runtime constructs the add-in; its constructor sets WinForms fields, which need the WindowsDesktop runtime
        var addIn = (ThisAddIn)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ThisAddIn));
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
}
