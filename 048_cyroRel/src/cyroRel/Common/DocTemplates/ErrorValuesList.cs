/*
 * Holds ErrorValues entries keyed by location and content, and merges new messages into the
 * matching entry or creates one. Plain strings passed as infos become Info LogMessages without a
 * span. The Has flags are true when any entry has a message of that type. ToString joins the
 * entries' reports line by line.
 */
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.Common.DocTemplates;

public class ErrorValuesList : List<ErrorValues>
{
    public static ErrorValuesList Create(IEnumerable<ErrorValues>? optionalValues = null)
    {
        return optionalValues == null
            ? new ErrorValuesList()
            : new ErrorValuesList(optionalValues);
    }
    
    private readonly object _lock = new();

    public ErrorValuesList() { }

    public ErrorValuesList(IEnumerable<ErrorValues> requiredValues) : base(requiredValues) { }

    public bool HasErrors => this?.Any(e => e?.HasErrors ?? false) ?? false;
    public bool HasWarnings => this?.Any(e => e?.HasWarnings ?? false) ?? false;
    public bool HasInfos => this?.Any(e => e?.HasInfos ?? false) ?? false;

    public int AddMessages(string location, string content, IEnumerable<LogMessage>? messages)
    {
        // A null or empty message set creates no entry and returns 0.
        if (!(messages?.Any() ?? false))
            return 0;
        
        return addOrCreate(location, content, messages!);
    }

    public int AddInfos(string location, string content, params string[]? infoMessages)
    {
        if (!(infoMessages?.Any() ?? false))
            return 0;

        // Each string becomes an Info message without a span.
        return addOrCreate(location, content, infoMessages!.Select(ToInfoDTO));
    }

    private int addOrCreate(string location, string content, IEnumerable<LogMessage> messages)
    {
        // SingleOrDefault throws InvalidOperationException if two entries share the location and
        // content. addOrCreate adds only when none exists, but Add or the list constructor can
        // still insert duplicates.
        var e = this.SingleOrDefault(a => a.Equals(location, content));
        if (e == null)
        {
            Add(e = new ErrorValues(location, content, messages));
            // Returns the count after null messages were filtered out by the ErrorValues
            // constructor.
            return e.Messages.Length;
        }

        // Returns only the number of newly appended non-null messages.
        return e.AddMessages(messages);
    }

    private static LogMessage ToInfoDTO(string warningMessage) => new(ParserMessageType.Info, null, warningMessage);

    public override string? ToString() => ToString(false);

    public string? ToString(bool showDetails) => this.Select(a => a.ToString(showDetails)).ToStringJoin(Environment.NewLine);
}
