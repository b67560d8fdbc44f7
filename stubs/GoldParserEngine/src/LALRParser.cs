// Stand-in for the calitha C# GOLD parser engine (GoldParserEngine): the LALR(1) parser driven by the CGT tables,
// with the events and settings 006's QueryParser uses.
using System;
using System.Collections.Generic;
using System.Linq;
using Query.com.calitha.goldparser.lalr;

namespace Query.com.calitha.goldparser
{
  public class TokenReadEventArgs : EventArgs
  {
    public TokenReadEventArgs(TerminalToken token) { Token = token; Continue = true; }
    public TerminalToken Token { get; }
    public bool Continue { get; set; }
  }

  public class ReduceEventArgs : EventArgs
  {
    public ReduceEventArgs(Rule rule, NonterminalToken token) { Rule = rule; Token = token; Continue = true; }
    public Rule Rule { get; }
    public NonterminalToken Token { get; }
    public bool Continue { get; set; }
  }

  public class AcceptEventArgs : EventArgs
  {
    public AcceptEventArgs(NonterminalToken token) { Token = token; }
    public NonterminalToken Token { get; }
  }

  /// <summary>The tokenizer could not match the input at <see cref="Token"/>; Continue = true skips it.</summary>
  public class TokenErrorEventArgs : EventArgs
  {
    public TokenErrorEventArgs(TerminalToken token) { Token = token; Continue = false; }
    public TerminalToken Token { get; }
    public bool Continue { get; set; }
  }

  /// <summary>
  /// The parser has no action for <see cref="UnexpectedToken"/>. Continue: Stop ends the parse,
  /// Skip drops the token, Insert puts <see cref="NextToken"/> in front of it.
  /// </summary>
  public class ParseErrorEventArgs : EventArgs
  {
    public ParseErrorEventArgs(TerminalToken unexpectedToken, SymbolCollection expectedTokens)
    {
      UnexpectedToken = unexpectedToken;
      ExpectedTokens = expectedTokens;
      Continue = ContinueMode.Stop;
    }

    public TerminalToken UnexpectedToken { get; }
    public SymbolCollection ExpectedTokens { get; }
    public ContinueMode Continue { get; set; }
    public TerminalToken NextToken { get; set; }
  }

  public delegate void TokenReadHandler(LALRParser parser, TokenReadEventArgs args);
  public delegate void ReduceHandler(LALRParser parser, ReduceEventArgs args);
  public delegate void AcceptHandler(LALRParser parser, AcceptEventArgs args);
  public delegate void TokenErrorHandler(LALRParser parser, TokenErrorEventArgs args);
  public delegate void ParseErrorHandler(LALRParser parser, ParseErrorEventArgs args);

  public class LALRParser
  {
    /// <summary>
    /// Whether a reduced token keeps its right-hand side tokens after the reduce event: Always,
    /// only when the handler set no UserObject (NoUserObject), or Never.
    /// </summary>
    public enum StoreTokensMode
    {
      Always,
      NoUserObject,
      Never
    }

    private readonly IStringTokenizer tokenizer;
    private readonly State[] states;
    private readonly State startState;
    private readonly Rule[] rules;
    private readonly Symbol[] symbols;

    public LALRParser(IStringTokenizer tokenizer, State[] states, State startState, Rule[] rules, Symbol[] symbols)
    {
      this.tokenizer = tokenizer ?? throw new ArgumentNullException(nameof(tokenizer));
      this.states = states ?? throw new ArgumentNullException(nameof(states));
      this.startState = startState ?? throw new ArgumentNullException(nameof(startState));
      this.rules = rules ?? throw new ArgumentNullException(nameof(rules));
      this.symbols = symbols ?? throw new ArgumentNullException(nameof(symbols));
    }

    /// <summary>True: a rule whose right-hand side is a single nonterminal is not reduced into a new token.</summary>
    public bool TrimReductions { get; set; } = true;
    public StoreTokensMode StoreTokens { get; set; } = StoreTokensMode.Always;

    public event TokenReadHandler OnTokenRead;
    public event ReduceHandler OnReduce;
    public event AcceptHandler OnAccept;
    public event TokenErrorHandler OnTokenError;
    public event ParseErrorHandler OnParseError;

    /// <summary>Parses <paramref name="input"/>; the root token, or null when the parse stopped on an error.</summary>
    public NonterminalToken Parse(string input)
    {
      tokenizer.SetInput(input);
      var stateStack = new Stack<State>();
      var tokenStack = new Stack<Token>();
      stateStack.Push(startState);
      TerminalToken lookahead = null;
      var pending = new Stack<TerminalToken>();

      while (true)
      {
        if (lookahead == null)
        {
          lookahead = pending.Count > 0 ? pending.Pop() : NextToken();
          if (lookahead == null)
            return null;
        }

        var action = stateStack.Peek().Find(lookahead.Symbol);
        if (action == null)
        {
          var expected = new SymbolCollection(stateStack.Peek().Actions.Values
            .Where(a => a.Symbol is SymbolTerminal).Select(a => a.Symbol));
          var args = new ParseErrorEventArgs(lookahead, expected);
          OnParseError?.Invoke(this, args);
          switch (args.Continue)
          {
            case ContinueMode.Skip:
              if (lookahead.Symbol is SymbolEnd)
                return null;
              lookahead = null;
              continue;
            case ContinueMode.Insert when args.NextToken != null:
              pending.Push(lookahead);
              lookahead = args.NextToken;
              continue;
            default:
              return null;
          }
        }

        switch (action.Type)
        {
          case ActionType.Shift:
            tokenStack.Push(lookahead);
            stateStack.Push(states[action.Target]);
            lookahead = null;
            break;

          case ActionType.Reduce:
          {
            var rule = rules[action.Target];
            Token reduced;
            if (TrimReductions && rule.Rhs.Length == 1 && rule.Rhs[0] is SymbolNonterminal)
            {
              // The single child stands for the rule: no new token, no reduce event.
              reduced = tokenStack.Pop();
              stateStack.Pop();
            }
            else
            {
              var children = new Token[rule.Rhs.Length];
              for (int i = children.Length - 1; i >= 0; i--)
              {
                children[i] = tokenStack.Pop();
                stateStack.Pop();
              }
              var token = new NonterminalToken(rule, children);
              var args = new ReduceEventArgs(rule, token);
              OnReduce?.Invoke(this, args);
              if (StoreTokens == StoreTokensMode.Never || (StoreTokens == StoreTokensMode.NoUserObject && token.UserObject != null))
                token.ClearTokens();
              if (!args.Continue)
                return null;
              reduced = token;
            }

            var gotoAction = stateStack.Peek().Find(rule.Lhs);
            if (gotoAction == null || gotoAction.Type != ActionType.Goto)
              throw new ParserException($"The parser tables have no goto for {rule.Lhs} in state {stateStack.Peek().Id}.");
            tokenStack.Push(reduced);
            stateStack.Push(states[gotoAction.Target]);
            break;
          }

          case ActionType.Accept:
          {
            var root = tokenStack.Peek() as NonterminalToken;
            OnAccept?.Invoke(this, new AcceptEventArgs(root));
            return root;
          }

          default:
            throw new ParserException($"Unexpected parser action {action.Type} in state {stateStack.Peek().Id}.");
        }
      }
    }

    /// <summary>
    /// The next token for the grammar: whitespace and comments are skipped; an error token is
    /// reported and skipped only when the handler says to continue (null: stop).
    /// </summary>
    private TerminalToken NextToken()
    {
      while (true)
      {
        var token = tokenizer.RetrieveToken();
        switch (token.Symbol)
        {
          case SymbolWhiteSpace:
            continue;
          case SymbolCommentLine:
            tokenizer.SkipAfterChar('\n');
            continue;
          case SymbolCommentStart:
            SkipBlockComment();
            continue;
          case SymbolError:
          {
            var args = new TokenErrorEventArgs(token);
            OnTokenError?.Invoke(this, args);
            if (!args.Continue)
              return null;
            continue;
          }
        }

        var readArgs = new TokenReadEventArgs(token);
        OnTokenRead?.Invoke(this, readArgs);
        if (!readArgs.Continue)
          return null;
        return token;
      }
    }

    private void SkipBlockComment()
    {
      int depth = 1;
      while (depth > 0)
      {
        var token = tokenizer.RetrieveToken();
        if (token.Symbol is SymbolEnd)
          return;
        if (token.Symbol is SymbolCommentStart)
          depth++;
        else if (token.Symbol is SymbolCommentEnd)
          depth--;
      }
    }

    public Symbol[] Symbols => symbols;
    public Rule[] Rules => rules;
  }
}
