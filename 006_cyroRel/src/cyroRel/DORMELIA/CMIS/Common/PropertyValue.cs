/*
 * Carries one CMIS property: its id, names, type, cardinality and value. It is filled from a
 * property definition or by hand through the parameterless constructor, which leaves Id and
 * DisplayName null despite their non-null types.
 */
namespace cyroRel.DORMELIA.CMIS.Common;


/// <summary>
/// Class for CMIS properties.
/// </summary>
public class PropertyValue
{
    public PropertyType Type { get; set; } = PropertyType.@string;


    public PropertyValue()
    {
    }

    public PropertyValue( PropertyDefinition definition, object value)
    {
        if (definition == null) { throw new ArgumentNullException(nameof(definition)); }

        this.Id = definition.Id;
        this.DisplayName = definition.DisplayName;
        this.Type = definition.PropertyType;
        this.Cardinality = definition.Cardinality;
        // A definition without a QueryName falls back to the property Id.
        this.QueryName = definition.QueryName ?? Id;
        this.Value = value;
    }

    /// <summary>
    /// Shallow copy: Value is assigned as the same object reference, so a mutable value such as a
    /// list is shared with the clone.
    /// </summary>
    public PropertyValue Clone()
    {
        var val = new PropertyValue()
        {
            Id = this.Id,
            DisplayName = this.DisplayName,

            Cardinality = this.Cardinality,
            Type = this.Type,
            Value = this.Value,

            QueryName = this.QueryName ?? Id,
        };

        return val;
    }

    /// <summary>
    /// <para>Property Id</para>
    /// </summary>
    public string Id { get; set; } = null!;

    /// <summary>
    /// Alias of Id; it has no storage of its own.
    /// </summary>
    public string LocalName => Id;

    public string DisplayName { get; set; } = null!;

    public string? QueryName { get; set; } = null;  

    /// <summary>
    /// Property Cardinality
    /// </summary>
    public Cardinality Cardinality { get; set; }

    /// <summary>
    /// Contains the value of the <see cref="PropertyValue"/>.
    /// </summary>
    public object? Value { get; set; }
}
