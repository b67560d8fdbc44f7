/*
 * Two MVC model binders for single request values. FormDataJsonBinder reads a value by field name
 * from the binding context's value provider and deserializes it as JSON into the model type.
 * QueryOrFormBinder reads the raw string from the query string, falls back to the form body, and
 * converts it with the type's TypeDescriptor converter. Both leave the result unset when they find
 * no non-empty value.
 */
using System.ComponentModel;
using System.Text.Json;

namespace cyroRel.DORMELIA.CMIS.Routing
{
    /// <summary>
    /// Used to bind body in Query or Form
    /// </summary>
    public class FormDataJsonBinder : IModelBinder
    {
        private readonly JsonOptions _jsonOptions;
        private readonly ILogger<FormDataJsonBinder> _logger;

        public FormDataJsonBinder(IOptions<JsonOptions> jsonOptions, ILogger<FormDataJsonBinder> logger)
        {
            _jsonOptions = jsonOptions?.Value ?? new JsonOptions();
            _logger = logger;
        }

        public Task BindModelAsync(ModelBindingContext bindingContext)
        {
            if (bindingContext == null)
            {
                throw new ArgumentNullException(nameof(bindingContext));
            }

            // Get the name of the field to map the value from the form data
            var fieldName = bindingContext.FieldName;

            // Try to fetch the value of the argument by name
            var valueProviderResult = bindingContext.ValueProvider.GetValue(fieldName);

            if (valueProviderResult == ValueProviderResult.None)
            {
                return Task.CompletedTask;
            }

            // Records the raw value in ModelState before parsing, so later errors for this field
            // refer to the value that was attempted.
            bindingContext.ModelState.SetModelValue(fieldName, valueProviderResult);

            var value = valueProviderResult.FirstValue;

            // Check if the argument value is null or empty
            if (string.IsNullOrEmpty(value))
            {
                return Task.CompletedTask;
            }

            try
            {
                // Only the first value is parsed, using the shared serializer options. Only
                // JsonException is caught here; other exceptions propagate to the caller.
                var model = JsonSerializer.Deserialize(value, bindingContext.ModelType, _jsonOptions.JsonSerializerOptions);
                bindingContext.Result = ModelBindingResult.Success(model);
            }
            catch (JsonException e)
            {
                _logger.LogError(e, $"Error in bind for field: '{fieldName}' and type: '{bindingContext.ModelType}'");
                bindingContext.Result = ModelBindingResult.Failed();
            }//if invalid cant convert we return failed        
            return Task.CompletedTask;
        }
    }

    public class QueryOrFormBinder : IModelBinder
    {
        public async Task BindModelAsync(ModelBindingContext context)
        {
            var name = context.ModelName;

            // The query string wins. The form is read only when the query value is missing or
            // empty and the request has a form content type.
            var valueStr = context.HttpContext.Request.Query[name].FirstOrDefault();

            if (string.IsNullOrEmpty(valueStr) && context.HttpContext.Request.HasFormContentType)
            {
                var form = await context.HttpContext.Request.ReadFormAsync();
                valueStr = form[name].FirstOrDefault();
            }
            if (string.IsNullOrEmpty(valueStr))
            {
                return;
            }

            try
            {
                var converter = TypeDescriptor.GetConverter(context.ModelType);
                // A type whose converter cannot read strings is left unbound with no error. For
                // example, ?n=10 with model name n and model type int binds to 10 through the
                // invariant culture.
                if (converter.CanConvertFrom(typeof(string)))
                {
                    var convertedValue = converter.ConvertFromInvariantString(valueStr);
                    context.Result = ModelBindingResult.Success(convertedValue);
                }
            }
            catch
            {
                // Any conversion exception becomes a model error under the model name and leaves
                // the result unset.
                context.ModelState.TryAddModelError(name, "Invalid value '" + valueStr + "'.");
            }
        }
    }
}
