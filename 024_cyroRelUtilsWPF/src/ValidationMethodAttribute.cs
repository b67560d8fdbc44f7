using System.Linq;

namespace cyroRel.Utils.WPF;

/// <summary>
/// Attribute which contains names of properties which will be validated.
/// </summary>
[System.AttributeUsage(System.AttributeTargets.Method)]
public class ValidationMethodAttribute : System.Attribute
{
    /// <summary>
    /// Gets the names of properties which will be validated.
    /// </summary>
    /// <value>
    /// The names of properties which will be validated.
    /// </value>
    public string[] PropertyNames { get; }

    /// <summary>
    /// Initializes a new instance of the <see cref="ValidationMethodAttribute" /> class.
    /// </summary>
    /// <param name="propertyNames">The names of properties which will be validated.</param>
    public ValidationMethodAttribute(params string[] propertyNames) =>
        PropertyNames = propertyNames?.Where(a => a != null).ToArray() ?? [];
}
