/*
 * Tags a property with one or more PropertyReworkType values, gathered in ReworkTypes; it is
 * allowed once per property and is inherited.
 */
namespace cyroRel.WF.Abstractions.Models
{
  [AttributeUsage(AttributeTargets.Property, AllowMultiple =false, Inherited = true)]
  public class PropertyReworkAttribute : Attribute
  {
    public List<PropertyReworkType> ReworkTypes { get; private set; } = new List<PropertyReworkType>();

    public PropertyReworkAttribute(PropertyReworkType reworkType)
    {
      ReworkTypes.Add(reworkType);
    }

    /// <summary>
    /// Several arguments are added in the order given, while a single argument binds to the
    /// one-value constructor instead.
    /// </summary>
    public PropertyReworkAttribute(params PropertyReworkType[] reworkTypes)
    {
      ReworkTypes.AddRange(reworkTypes);
    }
  }
}
