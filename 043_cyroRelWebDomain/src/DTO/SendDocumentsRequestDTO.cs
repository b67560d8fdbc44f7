using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

/// <inheritdoc />
[ExcludeFromCodeCoverage]
public class SendDocumentsRequestDTO : SendNotificationRequestDTO, IItemUris
{
    /// <inheritdoc />
    public IEnumerable<string> ItemUris { get; set; }

    /// <summary>
    /// A value indicating whether documents should be attached as PDF.
    /// </summary>
    public bool SendPdf { get; set; }

    /// <inheritdoc />
    public override string ToString()
    {
        // Recipients and ItemUris are left out of the text, so a logged request shows only the PDF
        // flag, subject and body.
        return $"[{nameof(SendDocumentsRequestDTO)}] SendPdf={SendPdf}, "
               + $"Subject={Subject}, "
               + $"Body={Body}";
    }
}
