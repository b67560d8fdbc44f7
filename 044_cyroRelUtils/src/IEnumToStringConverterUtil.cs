namespace cyroRel.Utils
{
    /// <summary>
    /// Converts an enum value to its localized text.
    /// </summary>
    public interface IEnumToStringConverterUtil
    {
        object Convert(object value);

        void ResetCache();
    }
}
