namespace cyroRel.Web.EnterpriseServices;

public static class CommaSeparatedExtensions
{
    /// <summary>The entries of a comma-separated value, trimmed, blanks dropped; empty for null or blank.</summary>
    public static List<string> ExtractFromCommaSeparated(this string value) =>
        string.IsNullOrWhiteSpace(value)
            ? new List<string>()
            : value.Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries).ToList();
}
