/*
 * Base for builders that create their result once and then cache it. Setters are expected to call
 * VerifyNotSet, which refuses any change after Build and refuses to overwrite a value that is
 * already set.
 */
using System;
using System.Linq;
using cyroRel.Utils.WPF.ButtonCommands;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Commands
{
    public abstract class DelegateCommandBuilderBase<TResult>
    {
        public abstract bool HasValues { get; }

        protected abstract TResult BuildResult();

        protected ILogger Log { get; }
        protected LogLevel? LogLevel { get; }

        protected DelegateCommandBuilderBase(ILogger log, LogLevel? logLevel)
        {
            Log = log;
            LogLevel = logLevel;
        }

        protected void VerifyNotSet(string parameterName, params object[] values)
        {
            if (LastBuildResult != null)
            {
                throw new ArgumentException($"Parameter {parameterName} cannot be set because the object was already built!", parameterName);
            }

            // The first non-null value decides; a null array, or one holding only nulls, passes
            // the check.
            var value = values?.FirstOrDefault(a => a != null);
            if (value != null)
            {
                throw new ArgumentException($"Parameter {parameterName} is already set to {value.FormatValue()}!", parameterName);
            }
        }

        public TResult Build()
        {
            // Repeated Build calls and implicit conversions return the same cached instance
            // instead of building again.
            var last = LastBuildResult;
            if (last != null)
            {
                return last;
            }

            var result = BuildResult();
            LastBuildResult = result;
            return result;
        }

        protected TResult LastBuildResult { get; private set; }

        public static implicit operator TResult(DelegateCommandBuilderBase<TResult> builder)
        {
            // Lets a builder be assigned where a result is expected; a null builder converts to
            // default.
            return builder != null ? builder.Build() : default;
        }
    }
}
