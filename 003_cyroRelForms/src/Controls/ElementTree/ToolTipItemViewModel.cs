using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.ElementTree
{
    public class ToolTipItemViewModel : ViewModelBase
    {
        public string Name { get; private set; }
        public string Value { get; private set; }

        /// <summary>
        /// Shows the separator below the item if the item has both a name and a value
        /// </summary>
        public bool ShowSeparator { get; private set; }

        /// <summary>
        /// A null value becomes an empty string through interpolation. An item with only a name,
        /// such as the error line, gets no separator.
        /// </summary>
        public ToolTipItemViewModel(string name, string value = null)
        {
            Name = name;
            Value = $"{value}";
            ShowSeparator = !string.IsNullOrEmpty(Name) & !string.IsNullOrEmpty(Value);
        }
    }
}
