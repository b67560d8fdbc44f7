/*
 * Builds ProblemDetails error bodies from a plain message, from model-state validation errors, or
 * from an exception; the first and last report status 500, validation reports 422.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace cyroRel.Web.Server;

public class ApiError: ProblemDetails
{
    public ApiError(string message)
    {
        Title = message;
        Status = 500;
        Detail = message;
    }

    public ApiError(ModelStateDictionary modelState)
    {
        Title = "Please correct the specified errors and try again.";
        Status = 422;
        Detail = "Validation failed. See errors for details.";

        // A null dictionary still yields the 422 title and detail, just without an "errors"
        // extension.
        if (modelState == null) return;

        var dictionary = new Dictionary<string, string[]>();
        foreach (var (key, item) in modelState)
        {
            var errors = item.Errors.Select(error => error.ErrorMessage).ToArray();
            dictionary.Add(key, errors);
        }

        // Each field key maps to its array of messages, e.g. "Name" → ["Required"].
        Extensions.Add("errors", dictionary);
    }

    public ApiError(Exception exception)
    {
        Title = exception?.Message;
        Status = 500;
        // A null exception leaves both Title and Detail null.
        Detail = exception == null ? null : "The server could not complete the request.";
    }
}
