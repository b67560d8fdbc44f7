/*
 * Defines parser log entries and their source locations as contracts serializable with
 * DataContract and protobuf-net. Equality and hashing for both types are delegated to the
 * comparers in DocTemplateValidationResult.IEqualityComparer.cs. A LogMessage's ToString embeds
 * its span in short form; a SourceSpan on its own prints verbosely.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace cyroRel.Common.DocTemplates;

/// <summary>
/// The ProtoMember numbers identify fields in serialized data, so they must stay unchanged for
/// stored or transmitted messages to still read back.
/// </summary>
[DataContract, ProtoContract]
public sealed class LogMessage : IEquatable<LogMessage>
{
    private static readonly IEqualityComparer<LogMessage> _comparer = new LogMessageEqualityComparer();

    public override int GetHashCode() => _comparer.GetHashCode(this);
    
    public override bool Equals(object? obj) => _comparer.Equals(this, obj as LogMessage);

    public bool Equals(LogMessage? other) => _comparer.Equals(this, other);

    [DataMember, ProtoMember(1)]
    public ParserMessageType Type { get; set; }
    
    [DataMember, ProtoMember(2)]
    public SourceSpan? Span { get; set; }
    
    [DataMember, ProtoMember(3)]
    public string Message { get; set; }
    
    /// <summary>
    /// A null message becomes "", so Message is non-null after this constructor.
    /// </summary>
    public LogMessage(ParserMessageType type, SourceSpan? span = null, string? message = null)
    {
        Type = type;
        Span = span;
        Message = message ?? "";
    }

    /// <summary>
    /// Used by serializers; Message stays null until it is filled in.
    /// </summary>
    public LogMessage()
    {
    }

    /// <summary>
    /// Produces text such as "warning: text", or "error(&lt;short span&gt;): text" when a span
    /// renders non-empty. The Type name is lowercased.
    /// </summary>
    public override string? ToString()
    {
        var sb = new System.Text.StringBuilder();

        sb.Append(Type.ToString().ToLowerInvariant());

        var span = Span?.ToString(false) ?? "";
        if (!string.IsNullOrEmpty(span))
        {
            sb.Append($"({span})");
        }
        
        if (!string.IsNullOrEmpty(Message))
        {
            sb.Append($": {Message}");
        }

        return sb.ToString();
    }
}

[DataContract, ProtoContract]
public sealed class SourceSpan : IEquatable<SourceSpan>
{
    private static readonly IEqualityComparer<SourceSpan> _comparer = new SourceSpanEqualityComparer();

    public override int GetHashCode() => _comparer.GetHashCode(this);
    
    public override bool Equals(object? obj) => _comparer.Equals(this, obj as SourceSpan);

    public bool Equals(SourceSpan? other) => _comparer.Equals(this, other);
    
    [DataMember, ProtoMember(1)]
    public string FileName { get; set; } = string.Empty;
    
    [DataMember, ProtoMember(2)]
    public TextPosition? Start { get; set; }
    
    [DataMember, ProtoMember(3)]
    public TextPosition? End { get; set; }

    /// <summary>
    /// A null file name is stored as "", matching the property default.
    /// </summary>
    public SourceSpan(string? fileName = null, TextPosition? start = null, TextPosition? end = null)
    {
        FileName = fileName ?? string.Empty;
        Start = start;
        End = end;
    }

    public SourceSpan() { }

    /// <summary>
    /// Verbose form is "File(start)-(end)", where each part appears only when set. Short form is
    /// the file name plus the start only, and never the end.
    /// </summary>
    public string ToString(bool verbose)
    {
        var sb = new System.Text.StringBuilder();

        if (!string.IsNullOrEmpty(FileName))
        {
            sb.Append(FileName);
        }

        if (verbose)
        {
            if (Start != null)
            {
                sb.Append($"({Start.ToString(verbose)})");
            }

            if (End != null)
            {
                sb.Append($"-({End.ToString(verbose)})");
            }
        }
        else
        {
            if (Start != null)
            {
                // The separator is added only when more than one character is already written, so
                // an empty file name gives no leading space.
                if(sb.Length>1)
                {
                    sb.Append(" ");
                }
                sb.Append(Start.ToString(verbose));
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Plain ToString is verbose, while LogMessage.ToString uses the short form.
    /// </summary>
    public override string? ToString() => ToString(true);
}
