/*
 * Holds one attribute's design settings as plain strings, with a constant key per field naming it.
 */
namespace cyroRel.Plugins.Classification.LayoutEditor.Baseclasses
{
    public class DesignAttribute
    {
        public const string NameKey = "Name";
        public const string HeaderKey = "Header";
        public const string FormatKey = "Format";
        public const string FormatParamKey = "FormatParam";
        public const string IsReadonlyKey = "IsReadonly";
        public const string IsRequiredKey = "IsRequired";

        public string Name;
        public string Format;
        public string Header;
        public string FormatParam;
        /// <summary>
        /// IsReadonly and IsRequired are strings, not bool, like the other fields.
        /// </summary>
        public string IsReadonly;
        public string IsRequired;
    }
}
