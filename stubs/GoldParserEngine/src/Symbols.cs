// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): grammar symbols and rules as read from a CGT file.
using System.Collections.Generic;

namespace Query.com.calitha.goldparser
{
  /// <summary>A grammar symbol; Id is its index in the CGT symbol table.</summary>
  public abstract class Symbol
  {
    protected Symbol(int id, string name)
    {
      Id = id;
      Name = name;
    }

    public int Id { get; }
    public string Name { get; }

    public override string ToString() => Name;
  }

  public class SymbolTerminal : Symbol
  {
    public SymbolTerminal(int id, string name) : base(id, name) { }
    public override string ToString() => "'" + Name + "'";
  }

  public class SymbolNonterminal : Symbol
  {
    public SymbolNonterminal(int id, string name) : base(id, name) { }
    public override string ToString() => "<" + Name + ">";
  }

  /// <summary>End of input.</summary>
  public class SymbolEnd : SymbolTerminal
  {
    public SymbolEnd(int id) : base(id, "EOF") { }
    public override string ToString() => "(EOF)";
  }

  /// <summary>Input the tokenizer cannot match.</summary>
  public class SymbolError : SymbolTerminal
  {
    public SymbolError(int id) : base(id, "Error") { }
    public override string ToString() => "(Error)";
  }

  public class SymbolWhiteSpace : SymbolTerminal
  {
    public SymbolWhiteSpace(int id, string name) : base(id, name) { }
  }

  public class SymbolCommentStart : SymbolTerminal
  {
    public SymbolCommentStart(int id, string name) : base(id, name) { }
  }

  public class SymbolCommentEnd : SymbolTerminal
  {
    public SymbolCommentEnd(int id, string name) : base(id, name) { }
  }

  public class SymbolCommentLine : SymbolTerminal
  {
    public SymbolCommentLine(int id, string name) : base(id, name) { }
  }

  public class SymbolCollection : List<Symbol>
  {
    public SymbolCollection() { }
    public SymbolCollection(IEnumerable<Symbol> symbols) : base(symbols) { }
  }

  /// <summary>A production <c>Lhs ::= Rhs</c>; Id is its index in the CGT rule table.</summary>
  public class Rule
  {
    public Rule(int id, SymbolNonterminal lhs, Symbol[] rhs)
    {
      Id = id;
      Lhs = lhs;
      Rhs = rhs;
    }

    public int Id { get; }
    public SymbolNonterminal Lhs { get; }
    public Symbol[] Rhs { get; }

    public override string ToString() => Lhs + " ::= " + string.Join(" ", (IEnumerable<Symbol>)Rhs);
  }
}
