using System.Runtime.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common;

/// <summary>
/// Provides extension methods for working with enums, specifically for extracting
/// friendly names defined with EnumMemberAttribute.
/// </summary>
public static class EnumExtension
{
    /// <summary>
    /// Gets the friendly name of an enum value if it's decorated with EnumMemberAttribute.
    /// </summary>
    /// <param name="value">The enum value to get the friendly name for.</param>
    /// <returns>The friendly name if defined, otherwise the default string representation of the enum.</returns>
    public static string NiceName(this Enum value)
    {
        // Returns an empty string for a null value instead of throwing during reflection.
        if (value == null)
            return string.Empty;

        // Get member info for the enum value
        var memberInfo = value.GetType().GetMember(value.ToString())[0];
        
        // Try to get EnumMemberAttribute which contains the friendly name
        var enumMemberAttribute = memberInfo.GetCustomAttributes(typeof(EnumMemberAttribute), false).Cast<EnumMemberAttribute>().FirstOrDefault();
        
        // Return the friendly name if available, otherwise the default string representation
        return enumMemberAttribute?.Value ?? value.ToString();
    }
}
