/*
 * Delegate shapes for commands. CanExecute variants return bool, and Execute variants return a
 * Task that callers can await. Each kind comes with no argument, a parameter, the command, or both
 * command and parameter.
 */
using System.Threading.Tasks;

namespace cyroRel.Utils.WPF.Commands
{
    public delegate bool CanExecuteAction();
    public delegate bool CanExecuteActionWithParameter<TParameter>(TParameter parameter);
    public delegate bool CanExecuteActionWithCommand<TCommand>(TCommand command);
    public delegate bool CanExecuteActionWithCommandAndParameter<TCommand, TParameter>(TCommand command, TParameter parameter);

    public delegate Task ExecuteAction();
    public delegate Task ExecuteActionWithParameter<TParameter>(TParameter parameter);
    public delegate Task ExecuteActionWithCommand<TCommand>(TCommand command);
    public delegate Task ExecuteActionWithCommandAndParameter<TCommand, TParameter>(TCommand command, TParameter parameter);

}
