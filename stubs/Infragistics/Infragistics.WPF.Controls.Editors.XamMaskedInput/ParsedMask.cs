// Stand-in for Infragistics ParsedMask / InputMaskMode (Infragistics WPF XamMaskedInput), not served by any registry.
// A small working mask engine for the mask characters the product uses; WPF-free so the web server (065) can use it.
namespace Infragistics.Controls.Editors
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>What <see cref="ParsedMask.ApplyMask(string, InputMaskMode)"/> puts in the result.</summary>
    public enum InputMaskMode
    {
        /// <summary>Only the entered characters (number sections without group separators).</summary>
        Raw,
        /// <summary>Entered characters and the mask's literals.</summary>
        IncludeLiterals,
        /// <summary>As IncludeLiterals, with every empty position padded with a space.</summary>
        IncludeLiteralsWithPadding,
    }

    /// <summary>
    /// A parsed input mask. Supported: literals, <c>\x</c> (escaped literal), <c>#</c> (digit, required),
    /// <c>9</c> (digit or space, optional), <c>A</c>/<c>a</c> (letter or digit, required/optional),
    /// <c>?</c>/<c>L</c> (letter, optional/required), <c>&amp;</c>/<c>C</c> (any character, required/optional),
    /// <c>&gt;</c>/<c>&lt;</c> (upper/lower case what follows), runs of <c>n</c> (a number of that many digits),
    /// <c>{double:[-]i.f[:c]}</c> (a number with i integer and f fraction digits; <c>-</c> allows negatives,
    /// <c>:c</c> shows group separators) and <c>{number:min-max}</c>.
    /// </summary>
    public class ParsedMask
    {
        private readonly List<Item> items = new List<Item>();
        private readonly CultureInfo culture;

        public ParsedMask(string mask, CultureInfo culture)
        {
            this.culture = culture ?? CultureInfo.CurrentCulture;
            this.Mask = mask ?? string.Empty;
            this.Parse(this.Mask);
        }

        public string Mask { get; }

        /// <summary>Applies the mask to <paramref name="text"/> and returns the text with its literals.</summary>
        public string ApplyMask(string text)
        {
            return this.ApplyMask(text, InputMaskMode.IncludeLiterals);
        }

        /// <summary>
        /// Fits <paramref name="text"/> into the mask and returns it in the form <paramref name="mode"/> asks for.
        /// Returns an empty string when nothing of the text fits the mask's positions, or when a number does not fit its section.
        /// </summary>
        public string ApplyMask(string text, InputMaskMode mode)
        {
            text ??= string.Empty;
            if (this.items.Count == 0)
                return text;

            var sb = new StringBuilder();
            int pos = 0;
            bool anyInput = false;
            foreach (var item in this.items)
            {
                switch (item)
                {
                    case LiteralItem lit:
                        if (pos < text.Length && text[pos] == lit.Char)
                            pos++;
                        if (mode != InputMaskMode.Raw)
                            sb.Append(lit.Char);
                        break;

                    case CharItem ch:
                        {
                            char? found = null;
                            while (pos < text.Length)
                            {
                                char c = text[pos];
                                if (ch.Accepts(c))
                                {
                                    found = ch.Convert(c);
                                    pos++;
                                    break;
                                }
                                if (this.IsLiteral(c) || char.IsWhiteSpace(c))
                                {
                                    pos++;
                                    continue;
                                }
                                break;
                            }
                            if (found.HasValue)
                            {
                                anyInput = true;
                                sb.Append(found.Value);
                            }
                            else if (mode == InputMaskMode.IncludeLiteralsWithPadding)
                                sb.Append(' ');
                            break;
                        }

                    case NumberItem num:
                        {
                            string part = num.Apply(text, ref pos, mode, this.culture, out bool entered, out bool fits);
                            if (!fits)
                                return string.Empty;
                            anyInput |= entered;
                            sb.Append(part);
                            break;
                        }
                }
            }

            return anyInput ? sb.ToString() : string.Empty;
        }

        private bool IsLiteral(char c)
        {
            foreach (var item in this.items)
                if (item is LiteralItem lit && lit.Char == c)
                    return true;
            return false;
        }

        private void Parse(string mask)
        {
            int caseMode = 0; // 1 upper, -1 lower
            for (int i = 0; i < mask.Length; i++)
            {
                char c = mask[i];
                switch (c)
                {
                    case '\\':
                        if (i + 1 < mask.Length)
                            this.items.Add(new LiteralItem(mask[++i]));
                        break;
                    case '>': caseMode = 1; break;
                    case '<': caseMode = -1; break;
                    case '#': this.items.Add(new CharItem(CharKind.Digit, true, caseMode)); break;
                    case '9': this.items.Add(new CharItem(CharKind.Digit, false, caseMode)); break;
                    case 'A': this.items.Add(new CharItem(CharKind.LetterOrDigit, true, caseMode)); break;
                    case 'a': this.items.Add(new CharItem(CharKind.LetterOrDigit, false, caseMode)); break;
                    case 'L': this.items.Add(new CharItem(CharKind.Letter, true, caseMode)); break;
                    case '?': this.items.Add(new CharItem(CharKind.Letter, false, caseMode)); break;
                    case '&': this.items.Add(new CharItem(CharKind.Any, true, caseMode)); break;
                    case 'C': this.items.Add(new CharItem(CharKind.Any, false, caseMode)); break;
                    case 'n':
                        {
                            int count = 0;
                            while (i < mask.Length && mask[i] == 'n') { count++; i++; }
                            i--;
                            this.items.Add(new NumberItem(count, 0, false, false, null, null));
                            break;
                        }
                    case '{':
                        {
                            int end = mask.IndexOf('}', i);
                            NumberItem section = end > i ? NumberItem.TryParse(mask.Substring(i + 1, end - i - 1)) : null;
                            if (section == null)
                            {
                                this.items.Add(new LiteralItem(c));
                                break;
                            }
                            this.items.Add(section);
                            i = end;
                            break;
                        }
                    default:
                        this.items.Add(new LiteralItem(c));
                        break;
                }
            }
        }

        private abstract class Item { }

        private sealed class LiteralItem : Item
        {
            public LiteralItem(char c) { this.Char = c; }
            public char Char { get; }
        }

        private enum CharKind { Digit, Letter, LetterOrDigit, Any }

        private sealed class CharItem : Item
        {
            private readonly CharKind kind;
            private readonly int caseMode;

            public CharItem(CharKind kind, bool required, int caseMode)
            {
                this.kind = kind;
                this.Required = required;
                this.caseMode = caseMode;
            }

            public bool Required { get; }

            public bool Accepts(char c)
            {
                switch (this.kind)
                {
                    case CharKind.Digit: return c >= '0' && c <= '9';
                    case CharKind.Letter: return char.IsLetter(c);
                    case CharKind.LetterOrDigit: return char.IsLetterOrDigit(c);
                    default: return !char.IsControl(c);
                }
            }

            public char Convert(char c)
            {
                return this.caseMode > 0 ? char.ToUpperInvariant(c) : this.caseMode < 0 ? char.ToLowerInvariant(c) : c;
            }
        }

        private sealed class NumberItem : Item
        {
            private readonly int integerDigits;
            private readonly int fractionDigits;
            private readonly bool allowNegative;
            private readonly bool groupSeparators;
            private readonly decimal? min;
            private readonly decimal? max;

            public NumberItem(int integerDigits, int fractionDigits, bool allowNegative, bool groupSeparators, decimal? min, decimal? max)
            {
                this.integerDigits = integerDigits;
                this.fractionDigits = fractionDigits;
                this.allowNegative = allowNegative;
                this.groupSeparators = groupSeparators;
                this.min = min;
                this.max = max;
            }

            /// <summary>Parses the inside of a {...} section: "double:-15.2:c" or "number:0-999".</summary>
            public static NumberItem TryParse(string body)
            {
                string[] parts = body.Split(':');
                string kind = parts[0].Trim().ToLowerInvariant();
                if (kind == "double" && parts.Length >= 2)
                {
                    string spec = parts[1].Trim();
                    bool negative = spec.StartsWith("-", StringComparison.Ordinal);
                    if (negative)
                        spec = spec.Substring(1);
                    string[] io = spec.Split('.');
                    if (!int.TryParse(io[0], NumberStyles.None, CultureInfo.InvariantCulture, out int i))
                        return null;
                    int f = 0;
                    if (io.Length > 1 && !int.TryParse(io[1], NumberStyles.None, CultureInfo.InvariantCulture, out f))
                        return null;
                    bool groups = parts.Length > 2 && parts[2].Trim().Equals("c", StringComparison.OrdinalIgnoreCase);
                    return new NumberItem(i, f, negative, groups, null, null);
                }

                if (kind == "number" && parts.Length >= 2)
                {
                    string spec = parts[1].Trim();
                    int dash = spec.IndexOf('-', 1);
                    if (dash < 0
                        || !decimal.TryParse(spec.Substring(0, dash), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out decimal lo)
                        || !decimal.TryParse(spec.Substring(dash + 1), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out decimal hi))
                        return null;
                    int digits = Math.Max(Math.Abs(lo), Math.Abs(hi)).ToString(CultureInfo.InvariantCulture).Length;
                    return new NumberItem(digits, 0, lo < 0, false, lo, hi);
                }

                return null;
            }

            public string Apply(string text, ref int pos, InputMaskMode mode, CultureInfo culture, out bool entered, out bool fits)
            {
                NumberFormatInfo nfi = culture.NumberFormat;
                string dec = this.fractionDigits > 0 ? nfi.NumberDecimalSeparator : null;
                string grp = nfi.NumberGroupSeparator;
                bool negative = false;
                bool sawDecimal = false;
                var intPart = new StringBuilder();
                var fracPart = new StringBuilder();

                // Skip what comes before the number (e.g. a currency symbol the mask writes as literals).
                while (pos < text.Length && !IsNumberStart(text, pos, dec))
                    pos++;

                while (pos < text.Length)
                {
                    char c = text[pos];
                    if (c >= '0' && c <= '9')
                    {
                        if (sawDecimal)
                        {
                            if (fracPart.Length < this.fractionDigits)
                                fracPart.Append(c);
                        }
                        else
                            intPart.Append(c);
                        pos++;
                    }
                    else if ((c == '-' || c == '(') && this.allowNegative && intPart.Length == 0 && !sawDecimal)
                    {
                        negative = true;
                        pos++;
                    }
                    else if (c == '+' && intPart.Length == 0 && !sawDecimal)
                        pos++;
                    else if (dec != null && !sawDecimal && string.CompareOrdinal(text, pos, dec, 0, dec.Length) == 0)
                    {
                        sawDecimal = true;
                        pos += dec.Length;
                    }
                    else if (!sawDecimal && grp.Length > 0 && string.CompareOrdinal(text, pos, grp, 0, grp.Length) == 0)
                        pos += grp.Length;
                    else if (!sawDecimal && (c == ' ' || c == '\u00A0') && (grp == "\u00A0" || grp == "\u202F" || grp == " "))
                        pos++;
                    else if (c == ')' && negative)
                    {
                        pos++;
                        break;
                    }
                    else
                        break;
                }

                string digits = intPart.ToString().TrimStart('0');
                entered = intPart.Length > 0 || fracPart.Length > 0 || negative || sawDecimal;
                fits = digits.Length <= this.integerDigits;
                if (fits && (this.min.HasValue || this.max.HasValue) && digits.Length > 0)
                {
                    decimal value = decimal.Parse(digits, CultureInfo.InvariantCulture) * (negative ? -1 : 1);
                    fits = (!this.min.HasValue || value >= this.min.Value) && (!this.max.HasValue || value <= this.max.Value);
                }

                if (!fits || !entered)
                {
                    return mode == InputMaskMode.IncludeLiteralsWithPadding ? new string(' ', this.Width(grp)) : string.Empty;
                }

                if (digits.Length == 0 && intPart.Length > 0)
                    digits = "0";

                var sb = new StringBuilder();
                if (mode == InputMaskMode.Raw)
                {
                    if (negative) sb.Append('-');
                    sb.Append(digits);
                    if (sawDecimal) sb.Append(dec);
                    sb.Append(fracPart);
                    return sb.ToString();
                }

                if (digits.Length == 0)
                    digits = "0";
                if (negative) sb.Append('-');
                sb.Append(this.groupSeparators ? Group(digits, nfi) : digits);
                if (this.fractionDigits > 0)
                {
                    sb.Append(dec);
                    sb.Append(fracPart.ToString().PadRight(this.fractionDigits, '0'));
                }

                string result = sb.ToString();
                return mode == InputMaskMode.IncludeLiteralsWithPadding ? result.PadLeft(this.Width(grp)) : result;
            }

            private int Width(string grp)
            {
                int width = this.integerDigits + (this.allowNegative ? 1 : 0);
                if (this.groupSeparators)
                    width += (this.integerDigits - 1) / 3 * grp.Length;
                if (this.fractionDigits > 0)
                    width += 1 + this.fractionDigits;
                return width;
            }

            private bool IsNumberStart(string text, int pos, string dec)
            {
                char c = text[pos];
                return (c >= '0' && c <= '9') || c == '-' || c == '+' || c == '('
                       || (dec != null && string.CompareOrdinal(text, pos, dec, 0, dec.Length) == 0);
            }

            private static string Group(string digits, NumberFormatInfo nfi)
            {
                var sb = new StringBuilder();
                int first = digits.Length % 3;
                if (first == 0) first = 3;
                sb.Append(digits, 0, Math.Min(first, digits.Length));
                for (int i = first; i < digits.Length; i += 3)
                {
                    sb.Append(nfi.NumberGroupSeparator);
                    sb.Append(digits, i, 3);
                }
                return sb.ToString();
            }
        }
    }
}
