namespace cyroRel.Templates.Abstractions.Models
{
    /// <summary>
    /// Marks an object whose public methods templates may call as functions.
    /// </summary>
    public interface ITemplateFunctionObject
    {
    }
}
