/*
 * Holds a copyable view-model snapshot of an element format field description. The public
 * constructor copies five values from an ElementFormatFieldDescription, and Clone makes an
 * independent instance through a private copy constructor.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
    /// <summary>
    /// The debugger shows instances by their caption.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("ElementFormatFieldDescriptionViewModel({ElementFormatCaption})")]
    public class ElementFormatFieldDescriptionViewModel
    {
        public ElementFormatFieldDescriptionViewModel Clone()
        {
            return new ElementFormatFieldDescriptionViewModel(this);
        }

        private ElementFormatFieldDescriptionViewModel(ElementFormatFieldDescriptionViewModel template)
        {
            // A null template gives a null caption, default enum values and zero IDs.
            ElementFormatCaption = template?.ElementFormatCaption;
            FieldType = template?.FieldType ?? default(TypeEnum);
            Format = template?.Format ?? default(CustomFormats);
            ElementFormatID = template?.ElementFormatID ?? 0;
            LocalizationID = template?.LocalizationID ?? 0;
        }

        public ElementFormatFieldDescriptionViewModel(ElementFormatFieldDescription effd)
        {
            ElementFormatCaption = effd.ElementFormatCaption;
            FieldType = effd.FieldType;
            Format = effd.Format;
            ElementFormatID = effd.ElementFormatID;
            LocalizationID = effd.LocalizationID;
        }

        public int ElementFormatID { get; set; }
        public string ElementFormatCaption { get; set; }
        public TypeEnum FieldType { get; set; }
        public CustomFormats Format { get; set; }
        public int LocalizationID { get; set; }
    }
}
