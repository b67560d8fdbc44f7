using System.Windows.Input;
using cyroRel.Utils.WPF;
using cyroRel.Utils.WPF.Commands;

namespace cyroRel.Utils.WPF.Tests;

public class CallingThreadTests
{
    // A UI-like context: what is posted to it waits for its thread, which here stays blocked.
    private sealed class BlockedThreadContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) { }
    }

    private sealed class TestCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) { }
    }

    [Fact]
    public void Invoke_with_an_awaiting_same_thread_handler_returns_on_a_thread_with_a_context()
    {
        var handler = new AsyncEventHandler<int>();
        var done = false;
        handler.Add(async (sender, e) => { await Task.Delay(10); done = true; });

        var thread = new Thread(() =>
        {
            SynchronizationContext.SetSynchronizationContext(new BlockedThreadContext());
            handler.Invoke(this, 1);
        }) { IsBackground = true };
        thread.Start();

        Assert.True(thread.Join(TimeSpan.FromSeconds(10)));
        Assert.True(done);
    }

    [Fact]
    public void Execute_not_in_background_runs_the_delegate_in_the_calling_thread()
    {
        var executedOn = -1;
        var command = new DelegateCommandBuilder<TestCommand, object>()
            .WithExecuteInBackground(false)
            .WithDisableOnExecute(false)
            .WithExecute(() => { executedOn = Environment.CurrentManagedThreadId; return Task.CompletedTask; })
            .Build();

        command.Execute(new TestCommand(), null);

        Assert.Equal(Environment.CurrentManagedThreadId, executedOn);
    }
}
