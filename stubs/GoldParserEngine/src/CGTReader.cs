// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): reads compiled grammar tables (CGT v1.0, as
// written by the GOLD Parser Builder) and builds the tokenizer and parser from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Query.com.calitha.commons;
using Dfa = Query.com.calitha.goldparser.dfa;
using Lalr = Query.com.calitha.goldparser.lalr;

namespace Query.com.calitha.goldparser
{
  public class CGTReader
  {
    private const string Header = "GOLD Parser Tables/v1.0";

    private bool caseSensitive = true;
    private int startSymbol;
    private int dfaInitial;
    private int lalrInitial;
    private readonly SortedDictionary<int, string> charsets = new SortedDictionary<int, string>();
    private readonly SortedDictionary<int, (string Name, int Kind)> symbolRecords = new SortedDictionary<int, (string, int)>();
    private readonly SortedDictionary<int, (int Lhs, int[] Rhs)> ruleRecords = new SortedDictionary<int, (int, int[])>();
    private readonly SortedDictionary<int, (bool Accept, int AcceptIndex, (int Charset, int Target)[] Edges)> dfaRecords = new SortedDictionary<int, (bool, int, (int, int)[])>();
    private readonly SortedDictionary<int, (int Symbol, int Action, int Target)[]> lalrRecords = new SortedDictionary<int, (int, int, int)[]>();

    private Symbol[] symbols;
    private Rule[] rules;

    public CGTReader(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));
      Read(stream);
    }

    public CGTReader(string filename)
    {
      using var stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
      Read(stream);
    }

    public string Name { get; private set; }
    public string Version { get; private set; }
    public string Author { get; private set; }
    public string About { get; private set; }
    public bool CaseSensitive => caseSensitive;
    public Symbol StartSymbol => symbols[startSymbol];

    public IStringTokenizer CreateNewTokenizer()
    {
      var dfaStates = dfaRecords.Keys.Select(id => new Dfa.State(id)).ToArray();
      var sets = charsets.ToDictionary(c => c.Key, c => new Dfa.CharacterSet(c.Key, c.Value));
      foreach (var (id, record) in dfaRecords)
      {
        var state = dfaStates[id];
        if (record.Accept)
          state.AcceptSymbol = symbols[record.AcceptIndex] as SymbolTerminal
            ?? throw new CGTStructureException($"DFA state {id} accepts the nonterminal {symbols[record.AcceptIndex]}.");
        foreach (var (charset, target) in record.Edges)
          state.Transitions.Add(new Dfa.Transition(sets[charset], dfaStates[target]));
      }

      var end = symbols.OfType<SymbolEnd>().FirstOrDefault() ?? throw new CGTStructureException("The grammar has no EOF symbol.");
      var error = symbols.OfType<SymbolError>().FirstOrDefault() ?? throw new CGTStructureException("The grammar has no Error symbol.");
      return new StringTokenizer(new Dfa.DFA(dfaStates, dfaStates[dfaInitial], caseSensitive), end, error);
    }

    public LALRParser CreateNewParser()
    {
      var states = lalrRecords.Keys.Select(id => new Lalr.State(id)).ToArray();
      foreach (var (id, actions) in lalrRecords)
      {
        foreach (var (symbol, action, target) in actions)
        {
          if (action < 1 || action > 4)
            throw new CGTStructureException($"Unknown action {action} in LALR state {id}.");
          states[id].Actions[symbol] = new Lalr.Action(symbols[symbol], (Lalr.ActionType)action, target);
        }
      }
      return new LALRParser(CreateNewTokenizer(), states, states[lalrInitial], rules, symbols);
    }

    private void Read(Stream stream)
    {
      var reader = new CalithaBinReader(stream, Encoding.Unicode);
      string header;
      try
      {
        header = reader.ReadUnicodeString();
      }
      catch (EndOfStreamException e)
      {
        throw new CGTStructureException("The grammar tables are empty or cut short.", e);
      }
      if (header != Header)
        throw new CGTStructureException($"Not a GOLD parser table file (header '{header}').");

      while (stream.Position < stream.Length)
      {
        var entries = ReadRecord(reader);
        if (entries.Count == 0)
          continue;
        var type = (char)Convert.ToByte(entries[0]);
        switch (type)
        {
          case 'P':
            Name = (string)entries[1];
            Version = (string)entries[2];
            Author = (string)entries[3];
            About = (string)entries[4];
            caseSensitive = (bool)entries[5];
            startSymbol = Int(entries[6]);
            break;
          case 'T':
            break;
          case 'C':
            charsets[Int(entries[1])] = (string)entries[2];
            break;
          case 'S':
            symbolRecords[Int(entries[1])] = ((string)entries[2], Int(entries[3]));
            break;
          case 'R':
            ruleRecords[Int(entries[1])] = (Int(entries[2]), entries.Skip(4).Select(Int).ToArray());
            break;
          case 'I':
            dfaInitial = Int(entries[1]);
            lalrInitial = Int(entries[2]);
            break;
          case 'D':
          {
            var edges = new List<(int, int)>();
            for (int i = 5; i + 1 < entries.Count; i += 3)
              edges.Add((Int(entries[i]), Int(entries[i + 1])));
            dfaRecords[Int(entries[1])] = ((bool)entries[2], Int(entries[3]), edges.ToArray());
            break;
          }
          case 'L':
          {
            var actions = new List<(int, int, int)>();
            for (int i = 3; i + 2 < entries.Count; i += 4)
              actions.Add((Int(entries[i]), Int(entries[i + 1]), Int(entries[i + 2])));
            lalrRecords[Int(entries[1])] = actions.ToArray();
            break;
          }
          default:
            throw new CGTStructureException($"Unknown record type '{type}'.");
        }
      }

      BuildSymbolsAndRules();
    }

    private void BuildSymbolsAndRules()
    {
      if (symbolRecords.Count == 0 || lalrRecords.Count == 0 || dfaRecords.Count == 0)
        throw new CGTStructureException("The grammar tables have no symbols, DFA or LALR states.");
      CheckDense(symbolRecords.Keys, "symbol");
      CheckDense(ruleRecords.Keys, "rule");
      CheckDense(dfaRecords.Keys, "DFA state");
      CheckDense(lalrRecords.Keys, "LALR state");

      symbols = symbolRecords.Select(s => CreateSymbol(s.Key, s.Value.Name, s.Value.Kind)).ToArray();
      rules = ruleRecords.Select(r => new Rule(r.Key,
        symbols[r.Value.Lhs] as SymbolNonterminal ?? throw new CGTStructureException($"Rule {r.Key} has a terminal on its left side."),
        r.Value.Rhs.Select(i => symbols[i]).ToArray())).ToArray();
    }

    private static void CheckDense(IEnumerable<int> keys, string what)
    {
      int expected = 0;
      foreach (var key in keys)
      {
        if (key != expected++)
          throw new CGTStructureException($"The {what} table has a gap at index {expected - 1}.");
      }
    }

    // Symbol kinds of the CGT format: 0 nonterminal, 1 terminal, 2 whitespace, 3 end, 4 comment start,
    // 5 comment end, 6 comment line, 7 error.
    private static Symbol CreateSymbol(int id, string name, int kind) => kind switch
    {
      0 => new SymbolNonterminal(id, name),
      1 => new SymbolTerminal(id, name),
      2 => new SymbolWhiteSpace(id, name),
      3 => new SymbolEnd(id),
      4 => new SymbolCommentStart(id, name),
      5 => new SymbolCommentEnd(id, name),
      6 => new SymbolCommentLine(id, name),
      7 => new SymbolError(id),
      _ => throw new CGTStructureException($"Symbol {id} has the unknown kind {kind}."),
    };

    private static int Int(object entry) => entry switch
    {
      int i => i,
      byte b => b,
      _ => throw new CGTStructureException($"Expected a number, found '{entry}'."),
    };

    // A record: 'M', the number of entries (UInt16), then the entries, each a type byte and its value:
    // 'E' empty, 'b' byte, 'B' boolean, 'I' integer (UInt16), 'S' zero-terminated UTF-16 string.
    private static List<object> ReadRecord(CalithaBinReader reader)
    {
      try
      {
        var kind = reader.ReadByte();
        if (kind != (byte)'M')
          throw new CGTStructureException($"Expected a record ('M'), found 0x{kind:X2}.");
        int count = reader.ReadUInt16();
        var entries = new List<object>(count);
        for (int i = 0; i < count; i++)
        {
          var entryType = (char)reader.ReadByte();
          entries.Add(entryType switch
          {
            'E' => null,
            'b' => reader.ReadByte(),
            'B' => reader.ReadByte() != 0,
            'I' => (object)(int)reader.ReadUInt16(),
            'S' => reader.ReadUnicodeString(),
            _ => throw new CGTStructureException($"Unknown entry type '{entryType}'."),
          });
        }
        return entries;
      }
      catch (EndOfStreamException e)
      {
        throw new CGTStructureException("The grammar tables are cut short.", e);
      }
    }
  }
}
