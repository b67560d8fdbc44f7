/*
 * Builds validations and their utilities from one dynamic payload, returned as a named tuple.
 */
using System.Dynamic;
using System.Text.Json;
using cyroRel.Common.Services;
using Nornenia.Security;

namespace cyroRel.Common.ItemOperations;

public interface IItemValidationsFactory
{
    public (IItemValidations Validations, IItemValidationUtils Utils) Build(dynamic payload);
}
