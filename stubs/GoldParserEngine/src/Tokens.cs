// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): tokens of the parse tree.
using System;

namespace Query.com.calitha.goldparser
{
  /// <summary>Position in the input: zero-based offset, one-based line and column.</summary>
  public class Location
  {
    public Location(int position, int lineNr, int columnNr)
    {
      Position = position;
      LineNr = lineNr;
      ColumnNr = columnNr;
    }

    public int Position { get; }
    public int LineNr { get; }
    public int ColumnNr { get; }

    public Location Clone() => new Location(Position, LineNr, ColumnNr);

    public override string ToString() => $"({LineNr},{ColumnNr})";
  }

  public abstract class Token
  {
    /// <summary>Free for the caller, e.g. the value a reduce handler builds.</summary>
    public object UserObject { get; set; }
  }

  public class TerminalToken : Token
  {
    public TerminalToken(SymbolTerminal symbol, string text, Location location)
    {
      Symbol = symbol ?? throw new ArgumentNullException(nameof(symbol));
      Text = text;
      Location = location;
    }

    public SymbolTerminal Symbol { get; }
    public string Text { get; }
    public Location Location { get; }

    public override string ToString() => Symbol + " \"" + Text + "\" " + Location;
  }

  public class NonterminalToken : Token
  {
    public NonterminalToken(Rule rule, Token[] tokens)
    {
      Rule = rule ?? throw new ArgumentNullException(nameof(rule));
      Tokens = tokens ?? Array.Empty<Token>();
    }

    public Rule Rule { get; }
    public SymbolNonterminal Symbol => Rule.Lhs;
    /// <summary>The right-hand side tokens; cleared after the reduction when the parser does not store them.</summary>
    public Token[] Tokens { get; internal set; }

    internal void ClearTokens() => Tokens = Array.Empty<Token>();

    public override string ToString() => Rule.ToString();
  }

  public class ParserException : Exception
  {
    public ParserException(string message) : base(message) { }
    public ParserException(string message, Exception inner) : base(message, inner) { }
  }

  /// <summary>The CGT data does not have the structure of GOLD parser tables.</summary>
  public class CGTStructureException : ParserException
  {
    public CGTStructureException(string message) : base(message) { }
    public CGTStructureException(string message, Exception inner) : base(message, inner) { }
  }
}
