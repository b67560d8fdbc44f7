/*
 * Base for a single query hint that renders its own text, may veto being combined with a
 * collection, and checks names it embeds.
 */
using System.Text.RegularExpressions;

namespace cyroRel.Common.Hints;

public abstract class HintBase
{
    public abstract HintBase Clone();
    
    public virtual bool CheckCompatibility(HintsCollection hints)
    {
        return true;
    }

    public virtual string Hint()
    {
        return GetType().Name.ToUpper();
    }

    protected void ValidateDBObjectName(string propertyName, string value)
    {
        if(value == null) throw new ArgumentNullException(nameof(value));

        // The pattern needs at least one character and allows only ASCII letters, digits and
        // underscore, so an empty string also throws.
        var regex = new Regex("^[a-zA-Z0-9_]+$");

        if (!regex.IsMatch(value))
            throw new FormatException($"The {propertyName} property value: '{value}' has invalid characters!");
    }
}
