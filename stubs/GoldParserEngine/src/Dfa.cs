// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): the tokenizer's deterministic automaton.
using System.Collections.Generic;

namespace Query.com.calitha.goldparser.dfa
{
  /// <summary>A set of characters an edge accepts (a CGT character set record).</summary>
  public class CharacterSet
  {
    private readonly HashSet<char> chars;

    public CharacterSet(int id, string characters)
    {
      Id = id;
      chars = new HashSet<char>(characters ?? string.Empty);
    }

    public int Id { get; }
    public bool Contains(char ch) => chars.Contains(ch);
  }

  public class Transition
  {
    public Transition(CharacterSet characters, State target)
    {
      Characters = characters;
      Target = target;
    }

    public CharacterSet Characters { get; }
    public State Target { get; }
  }

  /// <summary>A DFA state; AcceptSymbol is the terminal recognised when the scan stops here (null: not accepting).</summary>
  public class State
  {
    public State(int id)
    {
      Id = id;
    }

    public int Id { get; }
    public SymbolTerminal AcceptSymbol { get; internal set; }
    public IList<Transition> Transitions { get; } = new List<Transition>();

    public State Next(char ch)
    {
      foreach (var t in Transitions)
      {
        if (t.Characters.Contains(ch))
          return t.Target;
      }
      return null;
    }
  }

  public class DFA : IDFA
  {
    private readonly State start;
    private readonly bool caseSensitive;

    public DFA(State[] states, State start, bool caseSensitive = true)
    {
      States = states;
      this.start = start;
      this.caseSensitive = caseSensitive;
      CurrentState = start;
    }

    public State[] States { get; }
    public State CurrentState { get; private set; }

    public void Reset() => CurrentState = start;

    /// <summary>Follows the edge for <paramref name="ch"/>; null (and the current state kept) when there is none.</summary>
    public State GotoNext(char ch)
    {
      var next = CurrentState?.Next(ch);
      if (next == null && !caseSensitive)
      {
        var other = char.IsUpper(ch) ? char.ToLowerInvariant(ch) : char.ToUpperInvariant(ch);
        if (other != ch)
          next = CurrentState?.Next(other);
      }
      if (next != null)
        CurrentState = next;
      return next;
    }
  }
}
