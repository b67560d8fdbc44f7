using System;

namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Thrown when a template (or a partial) is not in the storage.
    /// </summary>
    public class TemplateNotFoundException : CyroRelTemplatesBaseException
    {
        /// <summary>The id that was looked up and not found.</summary>
        public string Id { get; set; }

        /// <summary>The template being rendered when the lookup failed.</summary>
        public string? TemplateId { get; set; }

        public TemplateNotFoundException(string id,
                                         ExceptionLocation location,
                                         string? message = null,
                                         Exception? innerException = null,
                                         string? templateId = null)
            : base(location, message ?? $"The template '{id}' was not found.", innerException)
        {
            Id = id;
            TemplateId = templateId;
        }
    }
}
