using System.Dynamic;
using System.Text.Json;
using cyroRel.Common.Services;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Builds only the validation utilities from a dynamic payload.
/// </summary>
public interface IItemValidationsUtilsFactory
{
    IItemValidationUtils Build(dynamic payload);
}
