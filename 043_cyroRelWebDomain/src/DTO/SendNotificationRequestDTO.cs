using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

/// <summary>
/// Send request information.
/// </summary>
[ExcludeFromCodeCoverage]
public class SendNotificationRequestDTO
{
    /// <summary>
    /// An array of email addresses of recipients.
    /// </summary>
    public IEnumerable<string> Recipients { get; set; }

    /// <summary>
    /// Email subject.
    /// </summary>
    public string Subject { get; set; }

    /// <summary>
    /// Email body.
    /// </summary>
    public string Body { get; set; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Recipients are left out of the text, so a logged request shows only the subject and
        // body.
        return $"[{nameof(SendNotificationRequestDTO)}] "
               + $"Subject={Subject}, "
               + $"Body={Body}";
    }
}
