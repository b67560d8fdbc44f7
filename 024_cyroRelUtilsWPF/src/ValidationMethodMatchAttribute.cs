using System.Linq;

namespace cyroRel.Utils.WPF;

/// <summary>
/// Attribute which contains names of properties which will be validated by whole method.
/// </summary>
/// <seealso cref="System.Attribute" />
[System.AttributeUsage(System.AttributeTargets.Method)]
public class ValidationMethodMatchAttribute : System.Attribute
{
    /// <summary>
    /// Gets the names of properties which will be validated by whole method.
    /// </summary>
    /// <value>
    /// The names of properties which will be validated by whole method.
    /// </value>
    public string[] PropertyNameMatches { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ValidationMethodMatchAttribute" /> class.
    /// </summary>
    /// <param name="propertyNameMatches">The names of properties which will be validated by whole method.</param>
    public ValidationMethodMatchAttribute(params string[] propertyNameMatches) =>
        PropertyNameMatches = propertyNameMatches?.Where(a => a != null).ToArray() ?? [];
}
