// Stand-in for ServiceStack #Script (ServiceStack.Script) - not served by the registry. Parses the
// simple #Script constructs: text, {{ expression }}, {{* comment *}}, {{#block arg}}..{{else}}..{{/block}}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ServiceStack.Script
{
    public abstract class PageFragment
    {
    }

    public class PageStringFragment : PageFragment
    {
        public string Value { get; }

        public PageStringFragment(string value)
        {
            Value = value;
        }
    }

    public class PageVariableFragment : PageFragment
    {
        public string OriginalText { get; }

        internal Expr Expression { get; }

        internal PageVariableFragment(string originalText, Expr expression)
        {
            OriginalText = originalText;
            Expression = expression;
        }
    }

    public class PageBlockFragment : PageFragment
    {
        public string Name { get; }

        public string Argument { get; }

        public List<PageFragment> Body { get; } = new List<PageFragment>();

        public List<PageElseBlock> ElseBlocks { get; } = new List<PageElseBlock>();

        public PageBlockFragment(string name, string argument)
        {
            Name = name;
            Argument = argument;
        }
    }

    public class PageElseBlock
    {
        public string Argument { get; }

        public List<PageFragment> Body { get; } = new List<PageFragment>();

        public PageElseBlock(string argument)
        {
            Argument = argument;
        }
    }

    internal static class TemplateParser
    {
        public static List<PageFragment> Parse(string text)
        {
            var root = new List<PageFragment>();
            var blocks = new Stack<PageBlockFragment>();
            var current = root;
            var pos = 0;
            while (pos < text.Length)
            {
                var start = text.IndexOf("{{", pos, StringComparison.Ordinal);
                if (start < 0)
                {
                    current.Add(new PageStringFragment(text.Substring(pos)));
                    break;
                }

                if (start > pos)
                {
                    current.Add(new PageStringFragment(text.Substring(pos, start - pos)));
                }

                if (start + 2 < text.Length && text[start + 2] == '*')
                {
                    var commentEnd = text.IndexOf("*}}", start + 3, StringComparison.Ordinal);
                    if (commentEnd < 0)
                    {
                        throw new FormatException($"Comment opened at {start} is not closed.");
                    }

                    pos = commentEnd + 3;
                    continue;
                }

                var end = FindEnd(text, start + 2);
                var inner = text.Substring(start + 2, end - start - 2).Trim();
                pos = end + 2;

                if (inner.StartsWith("#", StringComparison.Ordinal))
                {
                    var nameEnd = IndexOfWhiteSpace(inner);
                    var name = nameEnd < 0 ? inner.Substring(1) : inner.Substring(1, nameEnd - 1);
                    var argument = nameEnd < 0 ? string.Empty : inner.Substring(nameEnd).Trim();
                    var block = new PageBlockFragment(name, argument);
                    current.Add(block);
                    blocks.Push(block);
                    current = block.Body;
                }
                else if (inner.StartsWith("/", StringComparison.Ordinal))
                {
                    var name = inner.Substring(1).Trim();
                    if (blocks.Count == 0 || blocks.Peek().Name != name)
                    {
                        throw new FormatException($"Unexpected '{{{{/{name}}}}}'.");
                    }

                    blocks.Pop();
                    current = blocks.Count == 0 ? root : LastBody(blocks.Peek());
                }
                else if (blocks.Count > 0 && (inner == "else" || inner.StartsWith("else ", StringComparison.Ordinal)))
                {
                    var elseBlock = new PageElseBlock(inner.Substring(4).Trim());
                    blocks.Peek().ElseBlocks.Add(elseBlock);
                    current = elseBlock.Body;
                }
                else
                {
                    current.Add(new PageVariableFragment(text.Substring(start, end + 2 - start), ScriptParser.ParseExpression(inner)));
                }
            }

            if (blocks.Count > 0)
            {
                throw new FormatException($"Block '#{blocks.Peek().Name}' is not closed.");
            }

            return root;
        }

        private static List<PageFragment> LastBody(PageBlockFragment block)
            => block.ElseBlocks.Count > 0 ? block.ElseBlocks[block.ElseBlocks.Count - 1].Body : block.Body;

        private static int IndexOfWhiteSpace(string s)
        {
            for (var i = 0; i < s.Length; i++)
            {
                if (char.IsWhiteSpace(s[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>Index of the "}}" closing the expression, skipping strings and object literals.</summary>
        private static int FindEnd(string text, int from)
        {
            var depth = 0;
            char quote = '\0';
            for (var i = from; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0')
                {
                    if (c == '\\')
                    {
                        i++;
                    }
                    else if (c == quote)
                    {
                        quote = '\0';
                    }

                    continue;
                }

                if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                }
                else if (c == '}' && depth == 0 && i + 1 < text.Length && text[i + 1] == '}')
                {
                    return i;
                }
                else if (c == '{')
                {
                    depth++;
                }
                else if (c == '}')
                {
                    depth--;
                }
            }

            throw new FormatException($"Expression opened at {from - 2} is not closed.");
        }
    }

    internal abstract class Expr
    {
    }

    internal sealed class LiteralExpr : Expr
    {
        public object Value;
    }

    internal sealed class IdentifierExpr : Expr
    {
        public string Name;
    }

    internal sealed class MemberExpr : Expr
    {
        public Expr Target;
        public Expr Index;
    }

    internal sealed class CallExpr : Expr
    {
        public string Name;
        public List<Expr> Args = new List<Expr>();
    }

    internal sealed class UnaryExpr : Expr
    {
        public string Op;
        public Expr Operand;
    }

    internal sealed class BinaryExpr : Expr
    {
        public string Op;
        public Expr Left;
        public Expr Right;
    }

    internal sealed class ObjectExpr : Expr
    {
        public List<KeyValuePair<string, Expr>> Entries = new List<KeyValuePair<string, Expr>>();
    }

    internal sealed class ArrayExpr : Expr
    {
        public List<Expr> Items = new List<Expr>();
    }

    /// <summary>Recursive-descent parser of #Script expressions (JS subset and filters).</summary>
    internal sealed class ScriptParser
    {
        private readonly List<string> tokens;
        private readonly List<bool> isString;
        private int index;

        private ScriptParser(string text)
        {
            tokens = new List<string>();
            isString = new List<bool>();
            Tokenize(text);
        }

        public static Expr ParseExpression(string text)
        {
            var parser = new ScriptParser(text ?? string.Empty);
            var expr = parser.ParsePipe();
            if (parser.index < parser.tokens.Count)
            {
                throw new FormatException($"Unexpected '{parser.tokens[parser.index]}' in expression '{text}'.");
            }

            return expr;
        }

        private string Peek => index < tokens.Count && !isString[index] ? tokens[index] : null;

        private bool Accept(string token)
        {
            if (Peek == token)
            {
                index++;
                return true;
            }

            return false;
        }

        private void Expect(string token)
        {
            if (!Accept(token))
            {
                throw new FormatException($"'{token}' expected at token {index}.");
            }
        }

        /// <summary>
        /// The pipe is the lowest precedence level in this stub's parser, and there is no
        /// conditional (?:) level at all, so a ternary expression fails here with an
        /// unexpected-token error, whereas #Script evaluates it.
        /// </summary>
        private Expr ParsePipe()
        {
            var expr = ParseOr();
            while (Accept("|"))
            {
                var name = ReadIdentifier();
                var call = new CallExpr { Name = name };
                call.Args.Add(expr);
                if (Accept("("))
                {
                    ParseArguments(call.Args);
                }

                expr = call;
            }

            return expr;
        }

        private Expr ParseOr()
        {
            var left = ParseAnd();
            while (Accept("||"))
            {
                left = new BinaryExpr { Op = "||", Left = left, Right = ParseAnd() };
            }

            return left;
        }

        private Expr ParseAnd()
        {
            var left = ParseComparison();
            while (Accept("&&"))
            {
                left = new BinaryExpr { Op = "&&", Left = left, Right = ParseComparison() };
            }

            return left;
        }

        private Expr ParseComparison()
        {
            var left = ParseAdditive();
            foreach (var op in new[] { "===", "!==", "==", "!=", "<=", ">=", "<", ">" })
            {
                if (Accept(op))
                {
                    return new BinaryExpr { Op = op.Length == 3 ? op.Substring(0, 2) : op, Left = left, Right = ParseAdditive() };
                }
            }

            return left;
        }

        /// <summary>
        /// Only + and - are parsed as binary arithmetic in this stub; the tokenizer turns *, / and
        /// % into single-character tokens that nothing here consumes, so such expressions fail with
        /// an unexpected-token error, whereas #Script evaluates them.
        /// </summary>
        private Expr ParseAdditive()
        {
            var left = ParseUnary();
            while (Peek == "+" || Peek == "-")
            {
                var op = tokens[index++];
                left = new BinaryExpr { Op = op, Left = left, Right = ParseUnary() };
            }

            return left;
        }

        private Expr ParseUnary()
        {
            if (Accept("!"))
            {
                return new UnaryExpr { Op = "!", Operand = ParseUnary() };
            }

            if (Accept("-"))
            {
                return new UnaryExpr { Op = "-", Operand = ParseUnary() };
            }

            return ParsePostfix();
        }

        private Expr ParsePostfix()
        {
            var expr = ParsePrimary();
            while (true)
            {
                if (Accept("."))
                {
                    expr = new MemberExpr { Target = expr, Index = new LiteralExpr { Value = ReadIdentifier() } };
                }
                else if (Accept("["))
                {
                    var indexExpr = ParsePipe();
                    Expect("]");
                    expr = new MemberExpr { Target = expr, Index = indexExpr };
                }
                else
                {
                    return expr;
                }
            }
        }

        private Expr ParsePrimary()
        {
            if (index >= tokens.Count)
            {
                throw new FormatException("Expression expected.");
            }

            if (isString[index])
            {
                return new LiteralExpr { Value = tokens[index++] };
            }

            var token = tokens[index];
            if (Accept("("))
            {
                var inner = ParsePipe();
                Expect(")");
                return inner;
            }

            if (Accept("{"))
            {
                var obj = new ObjectExpr();
                while (!Accept("}"))
                {
                    var key = index < tokens.Count && isString[index] ? tokens[index++] : ReadIdentifier();
                    Expect(":");
                    obj.Entries.Add(new KeyValuePair<string, Expr>(key, ParsePipe()));
                    if (!Accept(","))
                    {
                        Expect("}");
                        break;
                    }
                }

                return obj;
            }

            if (Accept("["))
            {
                var array = new ArrayExpr();
                while (!Accept("]"))
                {
                    array.Items.Add(ParsePipe());
                    if (!Accept(","))
                    {
                        Expect("]");
                        break;
                    }
                }

                return array;
            }

            if (char.IsDigit(token[0]))
            {
                index++;
                if (token.IndexOf('.') >= 0)
                {
                    return new LiteralExpr { Value = double.Parse(token, CultureInfo.InvariantCulture) };
                }

                var number = long.Parse(token, CultureInfo.InvariantCulture);
                return new LiteralExpr { Value = number <= int.MaxValue ? (object)(int)number : number };
            }

            var name = ReadIdentifier();
            switch (name)
            {
                case "true": return new LiteralExpr { Value = true };
                case "false": return new LiteralExpr { Value = false };
                case "null": return new LiteralExpr { Value = null };
            }

            if (Accept("("))
            {
                var call = new CallExpr { Name = name };
                ParseArguments(call.Args);
                return call;
            }

            return new IdentifierExpr { Name = name };
        }

        private void ParseArguments(List<Expr> args)
        {
            while (!Accept(")"))
            {
                args.Add(ParsePipe());
                if (!Accept(","))
                {
                    Expect(")");
                    break;
                }
            }
        }

        private string ReadIdentifier()
        {
            var token = Peek;
            if (token == null || !(char.IsLetter(token[0]) || token[0] == '_' || token[0] == '$'))
            {
                throw new FormatException($"Identifier expected at token {index}.");
            }

            index++;
            return token;
        }

        private void Tokenize(string text)
        {
            var i = 0;
            while (i < text.Length)
            {
                var c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    var sb = new StringBuilder();
                    i++;
                    while (i < text.Length && text[i] != c)
                    {
                        if (text[i] == '\\' && i + 1 < text.Length)
                        {
                            i++;
                            sb.Append(text[i] == 'n' ? '\n' : text[i] == 't' ? '\t' : text[i]);
                        }
                        else
                        {
                            sb.Append(text[i]);
                        }

                        i++;
                    }

                    if (i >= text.Length)
                    {
                        throw new FormatException($"String not closed in expression '{text}'.");
                    }

                    i++;
                    Add(sb.ToString(), true);
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    var start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '$'))
                    {
                        i++;
                    }

                    Add(text.Substring(start, i - start), false);
                }
                else if (char.IsDigit(c))
                {
                    var start = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || (text[i] == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1]))))
                    {
                        i++;
                    }

                    Add(text.Substring(start, i - start), false);
                }
                else
                {
                    var op = new[] { "===", "!==", "==", "!=", "<=", ">=", "&&", "||" }.FirstOrDefaultOp(text, i) ?? c.ToString();
                    Add(op, false);
                    i += op.Length;
                }
            }
        }

        private void Add(string token, bool stringLiteral)
        {
            tokens.Add(token);
            isString.Add(stringLiteral);
        }
    }

    internal static class OperatorExtensions
    {
        public static string FirstOrDefaultOp(this string[] ops, string text, int at)
        {
            foreach (var op in ops)
            {
                if (string.CompareOrdinal(text, at, op, 0, op.Length) == 0)
                {
                    return op;
                }
            }

            return null;
        }
    }
}
