/*
 * Collects parser messages for one location and content pair and renders them as a multi-line
 * report. Null messages are filtered out on construction and when appending. The Has flags scan
 * the messages by type. ToString optionally lists the content line by line, and numbers the
 * messages from 1.
 */
using System.Runtime.Serialization;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates;

[DataContract, ProtoContract]
public sealed class ErrorValues
{
    [DataMember, ProtoMember(1)]
    public string Location { get; set; } = string.Empty;

    [DataMember, ProtoMember(2)]
    public string Content { get; set; } = string.Empty;

    [DataMember, ProtoMember(3)]
    public LogMessage[] Messages { get; set; } = Array.Empty<LogMessage>();

    public ErrorValues(string location, string content, IEnumerable<LogMessage>? messages)
    {
        Location = location ?? "";
        Content = content ?? "";
        // Null entries are dropped, and a null sequence gives an empty array.
        Messages = (messages?.Where(a => a != null).ToArray()) ?? Array.Empty<LogMessage>();
    }

    public ErrorValues() { }

    /// <summary>
    /// Not an override: this matches the pair that ErrorValuesList uses as its key, with null
    /// treated as "" on both sides.
    /// </summary>
    public bool Equals(string location, string content) => string.Equals(Location, location ?? "") && string.Equals(Content, content ?? "");
    
    public bool HasErrors => Messages?.Any(e => ParserMessageType.Error == e?.Type) ?? false;
    public bool HasWarnings => Messages?.Any(e => ParserMessageType.Warning == e?.Type) ?? false;
    public bool HasInfos => Messages?.Any(e => ParserMessageType.Info == e?.Type) ?? false;

    public override string? ToString() => ToString(false);

    public string? ToString(bool showDetails)
    {
        // Returns with a leading space when there are no messages.
        if (!Messages!.Any()) return " No messages";

        // Parts that don't apply are null and handed to JoinNotNull. The lines are, in order:
        // location, present message types, content, then messages.
        return new[]
        {
            string.IsNullOrEmpty(Location) ? null : $"Location: {Location}",
            $"Types: {new[] { HasErrors ? "Errors" : null, HasWarnings ? "Warnings" : null, HasInfos ? "Infos" : null }.JoinNotNull(", ")}",
            string.IsNullOrEmpty(Content) ? null : ToContentString(Content!, showDetails),
            Messages?.Any() ?? false ? ToMessageString(Messages) : null
        }.JoinNotNull(Environment.NewLine) ?? string.Empty;
    }
    
    private static string? ToMessageString(LogMessage[]? messages) => messages?.Any() == true ? "Message " + FormatMessages(messages).JoinNotNull(Environment.NewLine + "        ") : "No messages";
    
    /// <summary>
    /// Uses the indexed Select overload, so numbering starts at 1: the first entry reads like "001
    /// error: text".
    /// </summary>
    private static IEnumerable<string> FormatMessages(LogMessage[] messages) => messages.Select(FormatMessage);

    private static string FormatMessage(LogMessage message, int index) => $"{index+1:D3} {message}";

    /// <summary>
    /// Without details, only the length is shown, such as "Content: 120 characters". With details,
    /// each line is numbered, such as "0001 first line", and a blank line shows just its number.
    /// </summary>
    private static string? ToContentString(string content, bool showDetails) => !string.IsNullOrEmpty(content) ? showDetails ? "Content " + FormatContent(content).JoinNotNull(Environment.NewLine + "        ") : $"Content: {content.Length} characters" : "No content";

    private static IEnumerable<string> FormatContent(string content) => (content ?? "").SplitMultiline().Select(FormatContentLine);

    private static string FormatContentLine(string line, int index) => new[]
    {
        $"{index+1:D4}",
        string.IsNullOrWhiteSpace(line) ? null : line,
    }.JoinNotNull(" ") ?? string.Empty;
    
    /// <summary>
    /// Appends the non-null messages and returns how many were added. The count is incremented
    /// inside the Where filter, so it is complete only because ToArray runs the filter before
    /// returning. A null sequence returns 0 and leaves Messages unchanged.
    /// </summary>
    public int AddMessages(IEnumerable<LogMessage> messages)
    {
        var count = 0;
        if (messages != null)
            Messages = Messages.Concat(messages.Where(a => {
                if (a == null) return false;
                count++;
                return true;
            })).ToArray();

        return count;
    }
}
