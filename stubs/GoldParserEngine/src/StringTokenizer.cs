// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): splits the input into terminal tokens with the DFA.
using System;
using Query.com.calitha.goldparser.dfa;

namespace Query.com.calitha.goldparser
{
  public class StringTokenizer : IStringTokenizer
  {
    private readonly IDFA dfa;
    private readonly SymbolTerminal endSymbol;
    private readonly SymbolTerminal errorSymbol;
    private string input = string.Empty;
    private int position;
    private int lineNr = 1;
    private int columnNr = 1;

    public StringTokenizer(IDFA dfa, SymbolTerminal endSymbol, SymbolTerminal errorSymbol)
    {
      this.dfa = dfa ?? throw new ArgumentNullException(nameof(dfa));
      this.endSymbol = endSymbol;
      this.errorSymbol = errorSymbol;
    }

    public string GetInput() => input;

    public void SetInput(string input)
    {
      this.input = input ?? string.Empty;
      position = 0;
      lineNr = 1;
      columnNr = 1;
    }

    public Location GetCurrentLocation() => new Location(position, lineNr, columnNr);

    public void SetCurrentLocation(Location location)
    {
      position = location.Position;
      lineNr = location.LineNr;
      columnNr = location.ColumnNr;
    }

    /// <summary>
    /// The longest match: the DFA runs until it has no edge, and the text up to the last accepting
    /// state becomes the token. No accepting state gives an error token of one character; the end
    /// of the input gives the end token.
    /// </summary>
    public TerminalToken RetrieveToken()
    {
      var start = GetCurrentLocation();
      if (position >= input.Length)
        return new TerminalToken(endSymbol, string.Empty, start);

      dfa.Reset();
      SymbolTerminal accepted = null;
      int acceptedEnd = position;
      for (int i = position; i < input.Length; i++)
      {
        var state = dfa.GotoNext(input[i]);
        if (state == null)
          break;
        if (state.AcceptSymbol != null)
        {
          accepted = state.AcceptSymbol;
          acceptedEnd = i + 1;
        }
      }

      if (accepted == null)
      {
        Advance(1);
        return new TerminalToken(errorSymbol, input.Substring(start.Position, 1), start);
      }

      Advance(acceptedEnd - position);
      return new TerminalToken(accepted, input.Substring(start.Position, acceptedEnd - start.Position), start);
    }

    public bool SkipToChar(char ch)
    {
      int index = input.IndexOf(ch, position);
      if (index < 0)
      {
        Advance(input.Length - position);
        return false;
      }
      Advance(index - position);
      return true;
    }

    public bool SkipAfterChar(char ch)
    {
      bool found = SkipToChar(ch);
      if (found)
        Advance(1);
      return found;
    }

    private void Advance(int count)
    {
      for (int i = 0; i < count && position < input.Length; i++)
      {
        if (input[position] == '\n')
        {
          lineNr++;
          columnNr = 1;
        }
        else
        {
          columnNr++;
        }
        position++;
      }
    }
  }
}
