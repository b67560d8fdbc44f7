/*
 * An empty marker interface for validation rules; it has no members.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API.Plugins
{
  public interface IValidationRule
  {
  }
}
