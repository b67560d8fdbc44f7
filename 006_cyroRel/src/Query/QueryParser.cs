/*
 * Parses CMIS-SQL query text with a table-driven LALR parser built from a compiled grammar table,
 * and collects the selected columns, tables, sort order and WHERE conditions into public lists. A
 * constructor loads the grammar table from a file, an embedded resource (cached across instances
 * by resource name) or a caller's stream, and Init wires this instance's handlers to the parser
 * events. During Parse, the parser raises a reduce event bottom-up for each grammar rule;
 * ReduceEvent stores each sub-result in the reduced token's UserObject so parent rules can read
 * their children's results. Select items, tables and sort keys are appended as their rules reduce,
 * while conditions are assembled into lists and copied out only when the WHERE clause reduces.
 * Lexer and parser errors record the offending token, stop parsing and make Parse return false.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Globalization;
using System.Linq;

using Query.com.calitha.commons;
using Query.com.calitha.goldparser;
using Microsoft.Extensions.Logging;

namespace cyroRel.DORMELIA.CMIS.Query
{
	/// <summary>
	/// One instance owns one parser whose events write into this instance's lists, so results of a
	/// parse are read from the same instance that ran it.
	/// </summary>
	public class QueryParser : IQueryParser {
        /// <summary>
        /// Created once per instance by Init and reused by every Parse call.
        /// </summary>
        private LALRParser parser;
        private readonly ILogger<QueryParser> _logger;

        /// <summary>
        /// Shared by all instances: the last grammar resource name and its bytes, so resource-based
        /// constructors read the manifest resource only when the name changes.
        /// </summary>
        private static (string filename, byte[] dataset)? lastFile = null;

        /// <summary>
        /// Returns the backing list itself, filled only when a WHERE clause is reduced.
        /// </summary>
        public IList<SearchParam> SearchConditions { get { return searchConditions; } }

		public IList<TableName> Tables { get; private set; } = new List<TableName>();
		public IList<AliasName> SelectColumns { get; private set; } = new List<AliasName>();
		public IList<SearchOrder> SortOrder { get; private set; } = new List<SearchOrder>();
		public string SqlQuery { get; private set; } = string.Empty;
		private readonly List<SearchParam> searchConditions = new List<SearchParam>();


		/// <summary>
		/// These two hold the most recent reduction that completed without throwing; they are read
		/// only for the error log in ReduceEvent.
		/// </summary>
		private Rule lastProcessedRule;
		private NonterminalToken lastProcessedToken;

		/// <summary>
		/// Set by the token or parse error handlers and cleared at the start of Parse; a null value
		/// means the last parse succeeded.
		/// </summary>
		private Token ErrorToken { get; set; }
		/// <summary>
		/// Null when there was no error, because DumpToken returns null for a null token.
		/// </summary>
		public string ParsingErrorInfo { get { return DumpToken(ErrorToken); } }


        /// <summary>
        /// constructor for testing purposes
        /// </summary>
        /// <param name="filename">path to *.cgt file</param>
		public QueryParser(ILogger<QueryParser> logger, string filename) {
            _logger = logger;

            // Clears the shared resource cache, so the next resource-based constructor reloads its
            // table even if the name matches the cached one.
            lastFile = null;
			using (FileStream cgt = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				this.parser = this.Init(cgt);
				cgt.Close();
			}
		}

        /// <summary>
        /// Reads the whole stream into a buffer sized from input.Length, so the stream must support
        /// Length; the loop ends when Read returns 0, which also happens once the buffer is full
        /// because the requested count drops to 0.
        /// </summary>
        public static byte[] ToByteArray(Stream input)
        {
            if (input == null)
            {
                // A null stream, as GetManifestResourceStream returns for an unknown resource
                // name, yields an empty array instead of an exception.
                return Array.Empty<byte>();
            }
            byte[] buffer = new byte[input.Length];
            int read;
            int pos = 0;
            while ((read = input.Read(buffer, pos, buffer.Length - pos)) > 0)
            {
                pos += read;
            }
            return buffer;
        }
        /// <summary>
        /// Both arguments are optional: the resource name defaults to the CMIS-SQL grammar table
        /// and the assembly defaults to the one containing QueryParser.
        /// </summary>
        public static byte[] LoadResource(string optionalResourceName = null, Type optionalType = null)
        {
            var sqlCgt = optionalResourceName ?? "cyroRel.DORMELIA.CMIS.Query.CMIS-SQL.cgt";
            var type = optionalType ?? typeof(QueryParser);
            var assembly = type?.Assembly ?? Assembly.GetExecutingAssembly();
            // The resource stream is disposed when the method returns, after its bytes have been
            // copied.
            using var cgt = assembly.GetManifestResourceStream(sqlCgt);
            return ToByteArray(cgt);
        }

        /// <summary>
        /// The standard constructor
        /// </summary>
        public QueryParser(ILogger<QueryParser> logger) : this(logger, "cyroRel.DORMELIA.CMIS.Query.CMIS-SQL.cgt", typeof(QueryParser))
        {
        }
        /// <summary>
        /// The standard constructor
        /// </summary>
        public QueryParser(ILogger<QueryParser> logger, string resourceName, Type type) {
            _logger = logger;
            // The cache is keyed on the resource name only, so a second call with the same name
            // but another type reuses the cached bytes.
            if (lastFile == null || lastFile.Value.filename != resourceName)
            {
                var dataset = LoadResource(resourceName, type);
                lastFile = new (resourceName, dataset);
            }
            // Each instance gets its own MemoryStream over the shared bytes, so the cached array
            // is only read, never consumed.
            using (var cgt = new MemoryStream(lastFile.Value.dataset))
            {
                this.parser = this.Init(cgt);
            }
        }

        /// <summary>
        /// The caller keeps ownership of the stream; it is read by the grammar reader but not
        /// disposed here.
        /// </summary>
        public QueryParser(ILogger<QueryParser> logger, Stream stream) {
            _logger = logger;
            this.parser = this.Init(stream);
        }

        /// <summary>
        /// Builds a readable report of the last parse: on success, Columns and Tables headers are
        /// always written even when empty, Conditions and OrderBy only when they have entries; on
        /// failure, the dumped error token.
        /// </summary>
        public string DumpParseResult() {
            var res = new StringBuilder();
            if (ErrorToken == null) {
                res.AppendLine("Success:");
                if (SelectColumns != null) {
                    res.AppendLine("Columns");
                    foreach (AliasName name in SelectColumns) {
                        res.AppendLine(CultureInfo.InvariantCulture, $"  {name}");
                    }
                }

                if (Tables != null) {
                    res.AppendLine("Tables");
                    foreach (TableName t in Tables) {
                        res.AppendLine(CultureInfo.InvariantCulture, $"  {t}");
                    }
                }

                if (SearchConditions?.Count > 0) {
                    res.AppendLine("Conditions");
                    foreach (SearchParam cond in SearchConditions) {
                        res.AppendLine(CultureInfo.InvariantCulture, $"  {cond}");
                    }
                }

                if (SortOrder?.Count > 0) {
                    res.AppendLine("OrderBy");
                    foreach (SearchOrder t in SortOrder) {
                        res.AppendLine(CultureInfo.InvariantCulture, $"  {t}");
                    }
                }
            } else {
                res.AppendLine("Error:");
                res.AppendLine(ParsingErrorInfo);
            }

            return res.ToString();
        }




        /// <summary>
        /// Builds a parser from the grammar table and subscribes this instance's handlers; the
        /// returned parser calls back into this object on every reduction and error.
        /// </summary>
        private LALRParser Init(Stream stream) {
            var reader = new CGTReader(stream);
            var parser = reader.CreateNewParser();
            // Keeps reductions of rules with a single nonterminal child, so the pass-through cases
            // in ReduceEvent still run and copy UserObject upward.
            parser.TrimReductions = false;
            parser.StoreTokens = LALRParser.StoreTokensMode.NoUserObject;
            // The handler order does not matter, but all three must be attached before Parse,
            // because results and errors reach this class only through these events.
            parser.OnTokenError += TokenErrorEvent;
            parser.OnParseError += ParseErrorEvent;
            parser.OnReduce += ReduceEvent;
            return parser;
        }

        /// <summary>
        /// Turns a quoted literal terminal into its value: trims whitespace, strips all single
        /// quotes from both ends, then unescapes; for the terminal 'O\'Neil' this gives O'Neil.
        /// </summary>
        private static string GetStringLiteral(Token token) {
            if (token is TerminalToken term) {
                var text = term.Text;
                if (string.IsNullOrEmpty(text)) return null;
                StringBuilder ret = new StringBuilder(text.Trim().Trim('\''));
                // Escaped quotes are replaced before escaped backslashes, so each pair is handled
                // in that order.
                text = ret.Replace("\\'", "'").Replace("\\\\", "\\").ToString();
                return text;
            }

            return null;
        }

        /// <summary>
        /// Returns the trimmed text of a terminal child, or null when the text is empty; a
        /// nonterminal child throws, since identifiers here must be raw terminals.
        /// </summary>
        private static string GetIdentifier(NonterminalToken token, int idx) {
            var t = GetSubToken(token, idx);
            if (t is TerminalToken term) {
                var text = term.Text;
                if (string.IsNullOrEmpty(text)) return null;
                text = text.Trim();
                return text;
            } else {
                throw new ParserException(
                    $"There is no string in the sub token with the index '{idx}' in the token '{token}'!");
            }
        }

        /// <summary>
        /// Any negative index selects the last child, letting callers reach the final element of
        /// rules whose length varies; every other failure is reported as a ParserException that
        /// names the token.
        /// </summary>
        private static Token GetSubToken(NonterminalToken token, int idx) {
            if (token.Tokens == null || token.Tokens.Length == 0) throw new ParserException($"There is no sub token with the index '{idx}' in the token '{token}' (empty)!");
            if (idx < 0) return token.Tokens.LastOrDefault() ?? throw new ParserException($"There is no sub token with the index '{idx}' in the token '{token}' (null token)!");
            if (token.Tokens.Length <= idx) throw new ParserException($"There is no sub token with the index '{idx}' in the token '{token} (out of range)'!");
            return token.Tokens[idx] ?? throw new ParserException($"There is no sub token with the index '{idx}' in the token '{token}' (null token)!");
        }

        private static SearchOperator GetUserObjectSearchOperator(NonterminalToken token, int idx) {
            return GetUserObject<SearchOperator>(token, idx);
        }

        /// <summary>
        /// Reads a child's UserObject as T and throws when it is null or of another type; value
        /// types such as the search operator match through the boxed pattern.
        /// </summary>
        private static T GetUserObject<T>(NonterminalToken token, int idx) {
            var t = GetSubToken(token, idx);
            if (t.UserObject != null) {
                switch (t.UserObject) {
                    case T r: return r;
                }
            }

            throw new ParserException($"There is no {typeof(T).Name} in the sub token with the index '{idx}' in the token '{token}'!");
        }
        
        /// <summary>
        /// Non-throwing counterpart of GetUserObject, used to probe which shape a child holds (a
        /// list or a single condition) before choosing a path.
        /// </summary>
        private static T FindUserObject<T>(NonterminalToken token, int idx) where T : class {
            var t = GetSubToken(token, idx);
            if (t.UserObject != null) {
                var obj = t.UserObject as T;
                if (obj != null) return obj;
            }
            return null;
        }
        private static string GetUserObjectString(NonterminalToken token, int idx) {
            return GetUserObject<string>(token, idx);
        }

        /// <summary>
        /// Wraps a multi-entry list in group-begin and group-end markers; the begin marker takes
        /// the given operator or, without one, the first entry's condition, which moves that link
        /// outside the group.
        /// </summary>
        private static List<SearchParam> CombineSearchConditions(List<SearchParam> searchParams, ReduceEventArgs eventArgs, SearchConditionsOperator? conditionsOperator = null) {
            var ruleId = (RuleConstants)eventArgs.Rule.Id;

            if (searchParams.Count > 1) {
                SearchParam newGroup = SearchParam.CreateGroupBegin(conditionsOperator ?? searchParams[0].Condition);
                var list = new List<SearchParam>(searchParams.Count + 2) { newGroup };
                // Example: [a(Or), b(And)] becomes [Begin(Or), a(And), b(And), End]; the first
                // entry is reset to And because the group marker now carries how it joins to what
                // precedes it.
                searchParams[0].Condition = SearchConditionsOperator.And;
                list.AddRange(searchParams);
                list.Add(SearchParam.CreateGroupEnd());
                return list;
            }

            // A single entry is not wrapped; only its condition is overwritten, and only when an
            // operator was passed.
            if (conditionsOperator.HasValue && searchParams.Count == 1)
                searchParams[0].Condition = conditionsOperator.Value;

            return searchParams;
        }

        /// <summary>
        /// Returns null for a null token; for a nonterminal it adds one line per child so the log
        /// shows what the failing rule received.
        /// </summary>
        private static string DumpToken(Token token) {
            if (token == null) return null;
            StringBuilder ret = new StringBuilder($"  Token: {token}");
            if (token is NonterminalToken nt && nt.Tokens != null) {
                foreach(var st in nt.Tokens)
                    ret.AppendLine(CultureInfo.InvariantCulture, $"    Sub-Token: {st}");
            }
            return ret.ToString();
        }

        /// <summary>
        /// Wraps the rule dispatcher so any exception is logged with the current rule and token,
        /// plus the previous successful reduction, before it propagates out of the parser's Parse
        /// call.
        /// </summary>
        private void ReduceEvent(LALRParser parser, ReduceEventArgs args) {
            var ruleId = (RuleConstants)args.Rule.Id;
            try
            {
                ReduceEvent(ruleId, parser, args);
                // Updated only after the dispatcher returns, so in the catch block these still
                // describe the reduction before the failing one.
                lastProcessedRule = args.Rule;
                lastProcessedToken = args.Token;
            }
            catch (Exception ex)
            {
                //log the extra parser informations and throw
                string currentToken = args != null ? DumpToken(args.Token) : "<no token>";
                _logger.LogError(ex, "Error during parse:\r\nCurrentRule: {ruleId} ({args.Rule.Id})\r\n{currentToken}", ruleId, args?.Rule?.Id, currentToken);
                if (args != null && this.lastProcessedRule != null)
                {
                    currentToken = DumpToken(lastProcessedToken);
                    _logger.LogError("LastProcessedRule: {lastProcessedRuleId} ({lastProcessedRule})\r\n{lastToken}", (RuleConstants?)lastProcessedRule?.Id, lastProcessedRule, currentToken);
                }
                // Rethrows the original exception unchanged, so Parse itself throws instead of
                // returning false for errors raised in reductions.
                throw;
            }
        }

        /// <summary>
        /// This is were we are doing all our production duties
        /// </summary>
        private void ReduceEvent(RuleConstants ruleId, LALRParser parser, ReduceEventArgs args) {
            // Reductions arrive bottom-up, so when a rule is handled every child token already
            // carries the UserObject its own rule set; the child indexes used below follow each
            // rule's symbol order, counting keywords and punctuation.
            switch (ruleId) {
                // <SelectList> ::= '*'
                case RuleConstants.RULE_SELECTLIST_TIMES:
                {
                    SelectColumns.Add(new AliasName("*"));
                }break;

                //<SelectSubList> ::= <QualifierDotTimes>
                case RuleConstants.RULE_SELECTSUBLIST_DOTTIMES:
                {
                    // The qualifier's UserObject is the table name string, and .* is appended to
                    // form the column entry.
                    string name = GetUserObjectString(args.Token, 0) + ".*";
                    SelectColumns.Add(new AliasName(name));
                }break;
                // <SelectSubList> ::= <SelectExpression>
                case RuleConstants.RULE_SELECTSUBLIST:
                {
                    AliasName name = new AliasName(GetUserObjectString(args.Token, 0));
                    SelectColumns.Add(name);
                }break;
                //<SelectSubList> ::= <Identifier> <SelectExpression>
                case RuleConstants.RULE_SELECTSUBLIST2:
                {
                    // The arguments are passed as child 1 first and child 0 second, in that order.
                    AliasName name = new AliasName(GetUserObjectString(args.Token, 1), GetUserObjectString(args.Token, 0));
                    SelectColumns.Add(name);
                }break;
                //<SelectSubList> ::= <Identifier> AS <Name>

                case RuleConstants.RULE_SELECTSUBLIST_AS:
                {
                    // Child 1 is the AS keyword, so the name is read from child 2 and passed
                    // before child 0.
                    AliasName name = new AliasName(GetUserObjectString(args.Token, 2), GetUserObjectString(args.Token, 0));
                    SelectColumns.Add(name);
                }break;


                // <TableReference> ::= <Identifier> As <Name>

                case RuleConstants.RULE_TABLEREFERENCE_AS_IDENTIFIER: {
                    //<TableReference> ::= <TableName> AS <Name>  
                    TableName table = new TableName( GetIdentifier(args.Token, 2), GetUserObjectString(args.Token, 0));
                    Tables.Add(table);
                }break;
                //<TableReference> ::= <TableName> <Name>  
                case RuleConstants.RULE_TABLEREFERENCE_IDENTIFIER: {
                    // Without AS, the alias terminal is child 1 instead of child 2.
                    TableName table = new TableName( GetIdentifier(args.Token, 1), GetUserObjectString(args.Token, 0));
                    Tables.Add(table);
                }break;
                //<TableReference> ::= <TableName>  
                case RuleConstants.RULE_TABLEREFERENCE: {
                    Tables.Add(new TableName( GetUserObjectString(args.Token, 0)));
                }break;
                // Any join reduction aborts the parse with this exception, which ReduceEvent logs
                // and rethrows.
                case RuleConstants.RULE_TABLEREFERENCE2:
                    //<TableReference> ::= <TableReference> <JoinPart>
                    throw new NotImplementedException($"Joins are not supported: {ruleId}!");

                case RuleConstants.RULE_QUALIFIER: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                // Stores the raw terminal text as a string, which later rules read through
                // GetUserObjectString.
                case RuleConstants.RULE_TABLENAME_IDENTIFIER: {
                    //Get the full qualifier
                    args.Token.UserObject = ((TerminalToken)args.Token.Tokens[0]).Text;
                }break;

                case RuleConstants.RULE_COLUMNNAME_IDENTIFIER: {
                    //Get the full qualifier
                    args.Token.UserObject = ((TerminalToken)args.Token.Tokens[0]).Text;
                }break;

                case RuleConstants.RULE_VALUEEXPRESSION: {
                    //<ValueExpression> ::= <Qualifier>
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                case RuleConstants.RULE_COLUMNREFERENCE: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                // Joins the strings of children 0 and 2 around the dot child, so table and column
                // give "table.column".
                case RuleConstants.RULE_COLUMNREFERENCE_DOT: {
                    //Get the full qualifier
                    args.Token.UserObject = $"{GetUserObjectString(args.Token, 0)}.{GetUserObjectString(args.Token, 2)}";
                }break;

                // Drops the first nine characters of the terminal text, then trims whitespace and
                // quotes before parsing.
                case RuleConstants.RULE_DATETIMELITERAL_DATETIMESTRING: {
                    //<DateTimeLiteral> ::= \'DATETIME? \'?\'
                    string text = ((TerminalToken)args.Token.Tokens[0]).Text.Substring(9).Trim().Trim('\'');
                    // A null provider means the current culture is used; RoundtripKind keeps the
                    // kind a Z suffix or offset implies, and an unparsable value throws
                    // FormatException.
                    args.Token.UserObject = DateTime.Parse(text, null, DateTimeStyles.RoundtripKind);
                }break;

                case RuleConstants.RULE_BOOLEANLITERAL_FALSE: {
                    //<BooleanLiteral> ::= FALSE
                    args.Token.UserObject = false;
                }break;

                case RuleConstants.RULE_BOOLEANLITERAL_TRUE: {
                    //<BooleanLiteral> ::= TRUE
                    args.Token.UserObject = true;
                }break;

                case RuleConstants.RULE_LITERAL_STRINGLITERAL: {
                    args.Token.UserObject = GetStringLiteral(args.Token.Tokens[0]);
                }break;

                case RuleConstants.RULE_FOLDERID_STRINGLITERAL: {
                    args.Token.UserObject = GetStringLiteral(args.Token.Tokens[0]);
                }break;

                case RuleConstants.RULE_LITERAL_NUMERICLITERAL: {
                    string text = ((TerminalToken)args.Token.Tokens[0]).Text.Trim();
                    // The invariant culture fixes '.' as the decimal point whatever the machine
                    // culture; the default number style has no exponent, so text such as 1E3
                    // throws.
                    var num = decimal.Parse(text, NumberFormatInfo.InvariantInfo);
                    args.Token.UserObject = num;
                }break;

                // Flattens nested lists into one flat list; a string is not an IEnumerable of
                // object, so string values are added whole and not split into characters.
                case RuleConstants.RULE_LITERALLIST:
                case RuleConstants.RULE_LITERALLIST_COMMA: {
                    List<object> list = new List<object>();
                    foreach(var t in args.Token.Tokens) {
                        if (t.UserObject != null) {
                            // Example: for ('1', '3', 0) the left child already holds ['1', '3']
                            // and the numeric 0 is added, giving ['1', '3', 0].
                            if (t.UserObject is IEnumerable<object> cList) {
                                list.AddRange(cList);
                            } else {
                                list.Add(t.UserObject);
                            }
                        }
                    }
                    // One value is stored as a scalar and several as a List of object; with no
                    // values UserObject is left unchanged, so consumers of IN and ANY values must
                    // accept both shapes.
                    if (list.Count == 1)  args.Token.UserObject = list[0];
                    if (list.Count > 1)  args.Token.UserObject = list;
                }break;

                case RuleConstants.RULE_LITERAL: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;
                case RuleConstants.RULE_INVALUELIST: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                // The flag passed is true for the IS NOT NULL form and false for IS NULL below.
                case RuleConstants.RULE_NULLPREDICATE_IS_NOT_NULL: {
                    //Get the identifier
                    args.Token.UserObject = SearchParam.CreateIsNull(GetUserObjectString(args.Token, 0), true);
                }break;
                case RuleConstants.RULE_NULLPREDICATE_IS_NULL: {
                    //Get the identifier
                    args.Token.UserObject = SearchParam.CreateIsNull(GetUserObjectString(args.Token, 0), false);
                }break;
                // The pattern is taken from the terminal in child 2 and unescaped, not from a
                // UserObject.
                case RuleConstants.RULE_LIKEPREDICATE_LIKE_STRINGLITERAL: {
                        //Get the identifier, not and pattern
                   args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 0), false, SearchOperator.Like, GetStringLiteral(args.Token.Tokens[2]));
                }break;
                // The NOT keyword shifts the pattern terminal from child 2 to child 3.
                case RuleConstants.RULE_LIKEPREDICATE_NOT_LIKE_STRINGLITERAL: {
                    //Get the identifier, not and pattern
                    args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 0), true, SearchOperator.Like, GetStringLiteral(args.Token.Tokens[3]));
                }break;

                // A sort key without ASC or DESC is treated as ascending, the same as the ASC rule
                // below.
                case RuleConstants.RULE_SORTSPECIFICATION: {
                    var searchOrder = new SearchOrder(GetUserObjectString(args.Token, 0), true);
                    SortOrder.Add(searchOrder);
                }break;

                case RuleConstants.RULE_SORTSPECIFICATION_ASC: {
                    SortOrder.Add(new SearchOrder(GetUserObjectString(args.Token, 0), true));
                }break;

                case RuleConstants.RULE_SORTSPECIFICATION_DESC:{
                    SortOrder.Add(new SearchOrder(GetUserObjectString(args.Token, 0), false));
                }break;

                // Child 1's operator comes from the CompOp rules below; child 2's value is passed
                // as is, so it may be a string, decimal, bool or DateTime.
                case RuleConstants.RULE_COMPARISONPREDICATE: {

                    //Get the identifier, the operator and the value
                   args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 0), false, GetUserObjectSearchOperator(args.Token, 1), args.Token.Tokens[2].UserObject);
                }break;

                // These CompOp rules only map the operator symbols to a SearchOperator, which the
                // comparison rule reads from its child 1.
                case RuleConstants.RULE_COMPOP_EQ: {
                    //<CompOp> ::= '='
                    args.Token.UserObject= SearchOperator.Equal;
                }break;

                case RuleConstants.RULE_COMPOP_LTGT: {
                    //<CompOp> ::= '<' '>'
                    args.Token.UserObject= SearchOperator.NotEqual;
                }break;

                case RuleConstants.RULE_COMPOP_LT: {
                    //<CompOp> ::= '<'
                    args.Token.UserObject= SearchOperator.Less;
                }break;

                case RuleConstants.RULE_COMPOP_GT: {
                    //<CompOp> ::= '>'
                    args.Token.UserObject= SearchOperator.Greater;
                }break;

                case RuleConstants.RULE_COMPOP_LTEQ: {
                    //<CompOp> ::= '<' '='
                    args.Token.UserObject= SearchOperator.LessOrEqual;
                }break;

                case RuleConstants.RULE_COMPOP_GTEQ: {
                    //<CompOp> ::= '>' '='
                    args.Token.UserObject= SearchOperator.GreaterOrEqual;
                }break;

                //'Ab' in/not in ( '1', '3', 0)
                case RuleConstants.RULE_INPREDICATE_IN_LPAREN_RPAREN: {
                    // Child 3 is the value list after the column, IN and opening parenthesis; it
                    // holds a scalar for one value or a list for several.
                    args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 0), false, SearchOperator.In, args.Token.Tokens[3].UserObject);
                }break;
                case RuleConstants.RULE_INPREDICATE_NOT_IN_LPAREN_RPAREN: {
                   // The NOT keyword moves the value list one position right, to child 4.
                   args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 0), true, SearchOperator.In, args.Token.Tokens[4].UserObject);
                }break;

                //Works even only if Alfresco does not support quantified predicates
                //'Ab' = ANY ( "1", 1)
                //ANY, name has no quotes; "1", 1 are possible values.
                case RuleConstants.RULE_QUANTIFIEDINPREDICATE_ANY_IN_LPAREN_RPAREN: {
                    // The column name is read from child 1 and the values from child 4; the NOT
                    // form below shifts the values to child 5.
                    args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 1), false, SearchOperator.Any, args.Token.Tokens[4].UserObject);
                }break;
                //'Ab' <> ANY ( '1', 1)
                case RuleConstants.RULE_QUANTIFIEDINPREDICATE_ANY_NOT_IN_LPAREN_RPAREN: {
                    var query = SearchParam.Create(GetUserObjectString(args.Token, 1), true, SearchOperator.Any, args.Token.Tokens[5].UserObject);
                    args.Token.UserObject = query;
                }break;

                // Folder predicates without a column pass a null name; the folder id is read from
                // child 2.
                case RuleConstants.RULE_FOLDERPREDICATE_IN_FOLDER_LPAREN_RPAREN: {
                    // IN_FOLDER('WORKSPACE://SpacesStore/SomeFolderID')
                    args.Token.UserObject = SearchParam.Create(null, false, SearchOperator.IN_FOLDER, GetUserObjectString(args.Token, 2));
                }break;

                case RuleConstants.RULE_FOLDERPREDICATE_IN_TREE_LPAREN_RPAREN: {
                    // IN_TREE('WORKSPACE://SpacesStore/SomeFolderID')
                    args.Token.UserObject = SearchParam.Create(null, false, SearchOperator.IN_TREE, GetUserObjectString(args.Token, 2));
                }break;

                // With a leading column argument the column is child 2 and the folder id moves to
                // child 4.
                case RuleConstants.RULE_FOLDERPREDICATE_IN_FOLDER_LPAREN_COMMA_RPAREN: {
                    // ColumnReference, ', IN_FOLDER('WORKSPACE://SpacesStore/SomeFolderID')
                    args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 2), false, SearchOperator.IN_FOLDER, GetUserObjectString(args.Token, 4));
                }break;

                case RuleConstants.RULE_FOLDERPREDICATE_IN_TREE_LPAREN_COMMA_RPAREN: {
                    // ColumnReference, ', IN_TREE('WORKSPACE://SpacesStore/SomeFolderID')
                    args.Token.UserObject = SearchParam.Create(GetUserObjectString(args.Token, 2), false, SearchOperator.IN_TREE, GetUserObjectString(args.Token, 4));
                }break;

                case RuleConstants.RULE_BOOLEANFACTOR: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                // The child may hold either a condition list or a single condition; the list is
                // probed first, and GetUserObject throws when neither shape is present.
                case RuleConstants.RULE_BOOLEANFACTOR_NOT: {
                    //Negate the boolean
                    var group = FindUserObject<List<SearchParam>>(args.Token, 1);
                    if (group != null && group.Count > 0) {
                        // A parenthesized child is negated through its first entry, which is the
                        // group-begin marker or the single condition.
                        group[0].Not = true;
                        args.Token.UserObject = group;
                        break;
                    }
                    var param = GetUserObject<SearchParam>(args.Token, 1);
                    param.Not = true;
                    args.Token.UserObject = param;
                }break;

                // Normalizes the last child into a list, so the AND and OR rules can always read a
                // list from their child 0.
                case RuleConstants.RULE_SEARCHCONDITION: {
                    List<SearchParam> list = FindUserObject<List<SearchParam>>(args.Token, -1);
                        if (list == null) {
                    SearchParam value = GetUserObject<SearchParam>(args.Token, -1);
                            list = new List<SearchParam>(1) { value };
                        }
                    args.Token.UserObject = list;
                }break;

                // Appends to the left list in place, keeping the appended entry's own condition; a
                // list on the right is spliced in flat.
                case RuleConstants.RULE_SEARCHCONDITION_AND: {
                    var list = GetUserObject<List<SearchParam>>(args.Token, 0);
                    var add = FindUserObject<SearchParam>(args.Token, -1);
                    if (add == null) {
                        var toAdd = GetUserObject<List<SearchParam>>(args.Token, -1);
                        list.AddRange(toAdd);
                    } else {
                        list.Add(add);
                    }
                    args.Token.UserObject = list;
                }break;

                // Marks the first appended entry as Or, so a OR b yields [a, b(Or)]; for a
                // parenthesized right side that first entry is the group-begin marker.
                case RuleConstants.RULE_SEARCHCONDITION_OR: {
                    var list = GetUserObject<List<SearchParam>>(args.Token, 0);
                    var add = FindUserObject<SearchParam>(args.Token, -1);
                    if (add == null) {
                        var toAdd = GetUserObject<List<SearchParam>>(args.Token, -1);
                        if (toAdd.Count > 0) {
                            toAdd[0].Condition = SearchConditionsOperator.Or;
                            list.AddRange(toAdd);
                        }
                    } else {
                        add.Condition = SearchConditionsOperator.Or;
                        list.Add(add);
                    }
                    args.Token.UserObject = list;
                }break;

                // A parenthesized list becomes a group through CombineSearchConditions, a single
                // condition becomes a one-entry list, and any other value passes through
                // unchanged.
                case RuleConstants.RULE_BOOLEANTEST_LPAREN_RPAREN: {
                    if (args.Token.Tokens[1].UserObject is List<SearchParam> lp) {
                        args.Token.UserObject = CombineSearchConditions(lp, args);
                    } else if (args.Token.Tokens[1].UserObject is SearchParam sp) {
                        args.Token.UserObject = new List<SearchParam>() { sp };
                    } else
                        args.Token.UserObject = args.Token.Tokens[1].UserObject;
                }break;

                case RuleConstants.RULE_BOOLEANTEST: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                case RuleConstants.RULE_BOOLEANTERM: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;

                case RuleConstants.RULE_PREDICATE: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                }break;
                case RuleConstants.RULE_PREDICATE2: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;
                case RuleConstants.RULE_PREDICATE3: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;
                case RuleConstants.RULE_PREDICATE4: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;
                case RuleConstants.RULE_PREDICATE5: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;
                case RuleConstants.RULE_PREDICATE6: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;
                case RuleConstants.RULE_PREDICATE7: {
                    args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }break;

                // The only place conditions reach the public list; a single condition and a list
                // are both accepted.
                case RuleConstants.RULE_WHERECLAUSE_WHERE: {
                    List<SearchParam> list = FindUserObject<List<SearchParam>>(args.Token, -1);
                        if (list != null) {
                        this.searchConditions.AddRange(list);
                        } else {
                    SearchParam value = GetUserObject<SearchParam>(args.Token, -1);
                        this.searchConditions.Add(value);
                        }
                }break;

                // Any rule not listed copies its first child's UserObject upward when one is set,
                // which carries values through chain rules; a null value leaves the token
                // unchanged.
                default: {
                    //just reduce nothing here with only one sub token
                    if (args.Token.Tokens[0].UserObject != null) {
                        //copy user data (file postion, e.g.)
                        args.Token.UserObject = args.Token.Tokens[0].UserObject;
                    }
                }break;
            }
        }

        /// <summary>
        /// Records the unexpected token and stops parsing at the first syntax error, so at most one
        /// error is reported per parse.
        /// </summary>
        private void ParseErrorEvent(LALRParser parser, ParseErrorEventArgs args) {
            ErrorToken = args.UnexpectedToken;
            args.Continue = ContinueMode.Stop;
        }

        /// <summary>
        /// Handles lexer errors the same way: the token is recorded and tokenizing stops.
        /// </summary>
        private void TokenErrorEvent(LALRParser parser, TokenErrorEventArgs args) {
            ErrorToken = args.Token;
            args.Continue = false;  //do not read the rest
        }

        /// <summary>
        /// Returns true when no token or parse error was recorded; exceptions thrown by reductions,
        /// such as the join rule, escape from this method instead.
        /// </summary>
        public bool Parse(string sqlQuery) {
            // Only the error token and query text are reset here; the collections keep entries
            // added by reductions of earlier calls on this instance.
            ErrorToken = null;
            SqlQuery = sqlQuery;
            // All results arrive through the reduce events during this call; the returned root
            // token is not used.
            NonterminalToken resultToken = this.parser.Parse(sqlQuery);
            return ErrorToken == null;
        }
    }
}
