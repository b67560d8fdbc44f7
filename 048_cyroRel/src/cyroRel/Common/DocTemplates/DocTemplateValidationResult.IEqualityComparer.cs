/*
 * Supplies value equality for LogMessage and SourceSpan, used by their Equals and GetHashCode
 * overrides. Two nulls are equal, and null against non-null is not. Each member is compared with
 * the default comparer for its type. The hash XORs the three member hashes after passing them
 * through CommonHelper.ROL with counts 0, 1 and 2. Because the counts differ, equal hashes in
 * different members don't simply cancel out.
 */
using cyroRel.Utils;

namespace cyroRel.Common.DocTemplates;

public class LogMessageEqualityComparer : IEqualityComparer<LogMessage>
{
    public bool Equals(LogMessage? x, LogMessage? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        // Type, Span and Message must all match. Span comparison goes through SourceSpan's own
        // Equals, so it uses SourceSpanEqualityComparer.
        return EqualityComparer<ParserMessageType>.Default.Equals(x.Type, y.Type)
               && EqualityComparer<SourceSpan>.Default.Equals(x.Span, y.Span)
               && EqualityComparer<string>.Default.Equals(x.Message, y.Message);
    }

    public int GetHashCode(LogMessage obj) => obj == null ? 0 : rol(safeGetHashCode(obj.Type), 0) ^
                                                                rol(safeGetHashCode(obj.Span), 1) ^
                                                                rol(safeGetHashCode(obj.Message), 2);

    private static int safeGetHashCode(object? obj) => CommonHelper.SafeGetHashCode(obj);

    private static int rol(int value, int count) => CommonHelper.ROL(value, count);
}

public class SourceSpanEqualityComparer : IEqualityComparer<SourceSpan>
{
    public bool Equals(SourceSpan? x, SourceSpan? y)
    {
        if (x == null && y == null) return true;
        if (x == null || y == null) return false;

        // The file name and both positions must match. Two null Start or End values count as
        // equal.
        return EqualityComparer<string>.Default.Equals(x.FileName, y.FileName)
               && EqualityComparer<TextPosition?>.Default.Equals(x.Start, y.Start)
               && EqualityComparer<TextPosition?>.Default.Equals(x.End, y.End);
    }

    public int GetHashCode(SourceSpan obj) => obj == null ? 0 : rol(safeGetHashCode(obj.FileName), 0) ^
                                                                rol(safeGetHashCode(obj.Start), 1) ^
                                                                rol(safeGetHashCode(obj.End), 2);

    private static int safeGetHashCode(object? obj) => CommonHelper.SafeGetHashCode(obj);

    private static int rol(int value, int count) => CommonHelper.ROL(value, count);
}
