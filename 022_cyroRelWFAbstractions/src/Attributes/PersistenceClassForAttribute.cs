/*
 * Attribute that can only be placed on classes and carries the Type given to its constructor,
 * exposed read-only as SourceType.
 */
namespace cyroRel.WF.Abstractions.Attributes
{
  [AttributeUsage(AttributeTargets.Class)]
  public class PersistenceClassForAttribute : Attribute
  {
    public Type SourceType { get; private set; }

    public PersistenceClassForAttribute(Type sourceType)
    {
      SourceType = sourceType;
    }
  }
}
