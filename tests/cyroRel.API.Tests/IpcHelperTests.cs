using cyroRel.API.IPC;
using Nornenia.Unify.Common;
using XDMessaging.Messages;

namespace cyroRel.API.Tests;

public class IpcHelperTests
{
    [Fact]
    public void A_session_local_command_reaches_the_helper_listening_on_that_channel()
    {
        var prefix = "apitest" + Guid.NewGuid().ToString("N");
        using var receiver = new Helper(prefix);
        using var sender = new Helper();
        var got = new TaskCompletionSource<IPCMessage>(TaskCreationOptions.RunContinuationsAsynchronously);
        receiver.ListenerMessageReceived += (s, e) =>
        {
            if (e.DataGram is TypedDataGram<IPCMessage> gram && e.DataGram.Channel == receiver.ChannelName)
                got.TrySetResult(gram.Message);
        };

        Assert.True(sender.SendCommandSessionLocal(IPCMessageCommands.Preview, "nornenia-item://hierarchy=1@id=7", channelPrefix: prefix, data: new[] { "a" }));

        Assert.True(got.Task.Wait(TimeSpan.FromSeconds(10)), "no message arrived");
        Assert.Equal(IPCMessageCommands.Preview, got.Task.Result.Command);
        Assert.Equal("nornenia-item://hierarchy=1@id=7", got.Task.Result.ItemUri);
        Assert.Equal(new[] { "a" }, got.Task.Result.Data);
    }
}
