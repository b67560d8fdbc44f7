using System.Text.RegularExpressions;
using cyroRel.Forms.IPC;
using Nornenia.Unify.Common;

namespace cyroRel.Sync.Tests;

// Every IPC message a part sends names an IPCMessageCommands member that a listener on the channel it is sent to
// handles (a case label or a Command == comparison of that listener). The senders are read from the sources, the
// messages of the cyrorel: link verbs from 049 App and from 003's IPCMessageHelper as App runs it.
public class IpcMessagePairTests
{
    private static readonly string Repo = FindRepo();

    // channel -> the listeners registered on it
    private static readonly Dictionary<string, string[]> Receivers = new()
    {
        ["sync"] = ["049_cyroRelSync/src/IPCHandler.cs"],
        ["client"] = ["003_cyroRelForms/src/IPCListener.cs", "050_cyroRelShellCommon/src/Worker.cs"],
        ["WhoIsAlive"] = ["016_cyroRelStandalone/src/MainWindow.xaml.cs", "060_cyroRelOutlookAddin/src/ThisAddIn.cs"],
        ["client_Alive"] = ["003_cyroRelForms/src/CommandAction/ItemBrowse.cs"],
        ["callback"] = ["035_cyroRelAPI/src/IPC/Helper.cs"],
    };

    [Fact]
    public void Every_sent_message_is_one_its_receiver_handles()
    {
        var sent = SentMessages();
        var helper = new IPCMessageHelper(null);
        foreach (var link in new[] { "cyrorel:properties?uri=nornenia-item://hierarchy=1;a", "cyrorel:edit?uri=nornenia-item://hierarchy=1;a" })
            sent.Add((helper.BuildForEditProperties(new CyroRelUriInfo(new Uri(link)))!.Message.Command.ToString(), "sync", "003 IPCMessageHelper " + link));
        sent.Add((helper.BuildForCommandAction(new CyroRelUriInfo(new Uri("cyrorel:commandaction?name=X&uri=nornenia-item://hierarchy=1;a")))!.Message.Command.ToString(), "sync", "003 IPCMessageHelper cyrorel:commandaction"));
        Assert.Contains(sent, s => s.Channel == "client");
        Assert.Contains(sent, s => s.Source.StartsWith("049_cyroRelSync/src/App.cs"));

        var unhandled = sent
            .Where(s => !Receivers.TryGetValue(s.Channel, out var files) || !files.Any(f => Handled(f).Contains(s.Member)))
            // forwarded by 049 IPCHandler only when it receives CheckFilesAreOffline itself, which no part sends
            .Where(s => s.Member != nameof(IPCMessageCommands.CheckFilesAreOffline))
            .Select(s => $"{s.Member} -> {s.Channel} ({s.Source})")
            .ToList();
        Assert.Empty(unhandled);
    }

    private static HashSet<string> Handled(string file) =>
        Regex.Matches(File.ReadAllText(Path.Combine(Repo, file)), @"(?:case |Command == )IPCMessageCommands\.(\w+)")
            .Select(m => m.Groups[1].Value).ToHashSet();

    private static List<(string Member, string Channel, string Source)> SentMessages()
    {
        // files the projects leave out of the build (older versions) send nothing
        var leftOut = Directory.EnumerateFiles(Repo, "*.csproj", SearchOption.AllDirectories)
            .Where(p => !Regex.IsMatch(p, @"[/\\](tests|bin|obj)[/\\]"))
            .SelectMany(p => Regex.Matches(File.ReadAllText(p), @"Compile Remove=""([^""]+)""")
                .SelectMany(m => m.Groups[1].Value.Split(';').Select(f => Path.GetFullPath(Path.Combine(Path.GetDirectoryName(p)!, f)))))
            .ToHashSet();
        // SendCommand*(IPCMessageCommands.X, itemUri, channel, ...): "sync"/"client" prefixes, or the channel variables
        var send = new Regex(@"SendCommand\w*\(\s*(?:[\w.]*\.)?IPCMessageCommands\.(\w+)\s*,\s*[^,]+,\s*(?:@?""(\w+)""|ClientSyncTargets\.(\w+)\.ToString\(\)|([\w.]+))");
        var channelVariables = new Dictionary<string, string>
        {
            ["channelName"] = "WhoIsAlive",                 // ItemBrowse: ChannelNames.MakeLocalSessionName("WhoIsAlive")
            ["callbackChannel"] = "client_Alive",           // 016: ChannelNames.LocalClientAliveCallbackChannel
            ["responseChannel"] = "client_Alive",           // 060: the same
            ["ChannelNames.LocalDefaultCallbackChannel"] = "callback",
        };
        // SendCommandWithoutCheck(X) on a Helper(ChannelNames.ClientChannelPrefix): its own session channel "client"
        var sendOnClientHelper = new Regex(@"SendCommandWithoutCheck\(\s*IPCMessageCommands\.(\w+)\s*\)");
        // 052 Element.SendCommandHelper(item, X) sends X with the item's URI to "sync"
        var shellHelper = new Regex(@"SendCommandHelper\([^,()]+,\s*IPCMessageCommands\.(\w+)\)");
        // 049 App: the message of a cyrorel: link, run by the first instance or forwarded to it on "sync"
        var linkMessage = new Regex(@"Command = IPCMessageCommands\.(\w+)");

        var result = new List<(string, string, string)>();
        foreach (var file in Directory.EnumerateFiles(Repo, "*.cs", SearchOption.AllDirectories)
                     .Where(f => !Regex.IsMatch(f, @"[/\\](tests|stubs|bin|obj|\.git)[/\\]") && !leftOut.Contains(Path.GetFullPath(f))))
        {
            var text = File.ReadAllText(file);
            if (!text.Contains("IPCMessageCommands"))
                continue;
            var source = Path.GetRelativePath(Repo, file).Replace('\\', '/');
            foreach (Match m in send.Matches(text))
                result.Add((m.Groups[1].Value,
                    m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : channelVariables.GetValueOrDefault(m.Groups[4].Value, m.Groups[4].Value),
                    source));
            foreach (Match m in sendOnClientHelper.Matches(text))
                result.Add((m.Groups[1].Value, "client", source));
            foreach (Match m in shellHelper.Matches(text))
                result.Add((m.Groups[1].Value, "sync", source));
            if (source == "049_cyroRelSync/src/App.cs")
                foreach (Match m in linkMessage.Matches(text))
                    result.Add((m.Groups[1].Value, "sync", source));
        }
        return result;
    }

    private static string FindRepo()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "cyroRel.sln")))
            dir = dir.Parent!;
        return dir.FullName;
    }
}
