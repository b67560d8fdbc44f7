namespace cyroRel.Utils
{
    /// <summary>
    /// A view model whose validation errors are kept per property name.
    /// </summary>
    public interface INotifyDataErrorInfoHandler
    {
        ValueChangedDictionary<string, string> Errors { get; }
    }
}
