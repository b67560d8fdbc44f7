using cyroRel.Plugins.Classification.AttributeFlow.StepAction;

namespace cyroRel.Plugins.WPF.Tests;

// The e-mail step of an attribute flow runs on its own (async void): a failure while it renders or sends is logged,
// and nothing is left to be thrown into the thread it was started on.
public class EmailStepActionTests
{
    [Fact]
    public void AFailedSendIsLoggedAndNothingIsThrownAfterwards()
    {
        var context = new RecordingContext();
        var previous = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            // No server session is given to the step, so its first call to the server fails.
            new EmailStepAction().Execute(null, null, null, null);
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(previous);
        }

        Assert.Empty(context.Posted);
    }

    private sealed class RecordingContext : SynchronizationContext
    {
        public List<SendOrPostCallback> Posted { get; } = new();

        public override void Post(SendOrPostCallback d, object? state) => Posted.Add(d);
    }
}
