/*
 * Builds the operation utilities, validations and validation utilities together as one tuple from
 * a single dynamic payload.
 */
using System.Dynamic;
using System.Text.Json;
using cyroRel.Common.Services;
using Nornenia.Security;
using Nornenia.Unify.Common;

namespace cyroRel.Common.ItemOperations;

public interface IItemOperationUtilsFactory
{
    (IItemOperationUtils, IItemValidations, IItemValidationUtils) Build(dynamic payload);
}
