// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): LALR states and their actions.
using System.Collections.Generic;

namespace Query.com.calitha.goldparser.lalr
{
  public enum ActionType
  {
    Shift = 1,
    Reduce = 2,
    Goto = 3,
    Accept = 4
  }

  public class Action
  {
    public Action(Symbol symbol, ActionType type, int target)
    {
      Symbol = symbol;
      Type = type;
      Target = target;
    }

    public Symbol Symbol { get; }
    public ActionType Type { get; }
    /// <summary>The state to go to (Shift, Goto) or the rule to reduce by (Reduce).</summary>
    public int Target { get; }
  }

  public class State
  {
    public State(int id)
    {
      Id = id;
    }

    public int Id { get; }
    public IDictionary<int, Action> Actions { get; } = new Dictionary<int, Action>();

    public Action Find(Symbol symbol) => symbol != null && Actions.TryGetValue(symbol.Id, out var action) ? action : null;
  }
}
