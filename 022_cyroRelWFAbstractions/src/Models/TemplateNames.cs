/*
 * Holds the prefix constants for mail and item-note template names.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class TemplateNames
    {
        public const string MailPrefix = "hs.cyrorel.wf.mail.";

        public const string ItemNotesPrefix = "hs.cyrorel.wf.itemnotes.";
    }
}
