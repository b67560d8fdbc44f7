using cyroRel.Templates.Abstractions.Services;
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.Templates.Common.Options
{
    /// <summary>
    /// Base of the option classes of the template libraries (<typeparamref name="T"/> is the
    /// options interface their fluent methods return). With <see cref="Services"/> the options
    /// register what they are given into dependency injection.
    /// </summary>
    public abstract class TemplateOptions<T> where T : class
    {
        /// <summary>The service collection to register into, or null.</summary>
        protected IServiceCollection? Services { get; }

        /// <summary>Where templates are looked up by id.</summary>
        public IStorageProvider? StorageProvider { get; set; }

        /// <summary>Sub culture marking the default templates (see CultureReducer).</summary>
        public string? DefaultSubCulture { get; set; }

        protected TemplateOptions(IServiceCollection? services = null)
        {
            Services = services;
        }
    }
}
