using System;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;

namespace Nornenia
{
    /// <summary>
    /// Base of the Nornenia exceptions. The constructor arguments are kept in <see cref="args"/>
    /// (derived classes read them by index), and the message is the resource text named after the
    /// exception type in <see cref="ResourcePath"/>, formatted with those arguments.
    /// </summary>
    [Serializable]
    public class NorneniaException : Exception
    {
        protected object[] args;
        [NonSerialized]
        private object thrower;

        public NorneniaException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            args = (object[])info.GetValue("NorneniaArgs", typeof(object[])) ?? new object[0];
        }

        protected NorneniaException()
            : this(null, null, new object[0])
        {
        }

        public NorneniaException(object thrower)
            : this(thrower, null, new object[0])
        {
        }

        public NorneniaException(object thrower, object[] args)
            : this(thrower, null, args)
        {
        }

        public NorneniaException(object thrower, Exception inner, object[] args)
            : base(null, inner)
        {
            this.thrower = thrower;
            this.args = args ?? new object[0];
        }

        public static object[] MakeArgs(params object[] args)
        {
            return args ?? new object[0];
        }

        /// <summary>The object that threw (not serialized).</summary>
        public object Thrower => thrower;

        public object[] Args => args;

        /// <summary>Base name of the resources that hold the message of this exception.</summary>
        protected virtual string ResourcePath()
        {
            return GetType().FullName;
        }

        public override string Message => FormatResource(ResourcePath(), GetType().Name, args);

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // LangString and other arguments are kept as text so the data stays serializable.
            info.AddValue("NorneniaArgs", args?.Select(a => a is LangString ls ? (object)ls.Get() : a).ToArray(), typeof(object[]));
        }

        internal static string FormatResource(string resourcePath, string key, object[] args)
        {
            object[] shown = (args ?? new object[0]).Select(a => a is LangString ls ? ls.Get() : a).ToArray();
            string format = null;
            if (!string.IsNullOrEmpty(resourcePath))
            {
                try
                {
                    format = new ResourceManager(resourcePath, typeof(NorneniaException).Assembly).GetString(key, CultureInfo.CurrentUICulture);
                }
                catch (MissingManifestResourceException)
                {
                    format = null;
                }
            }
            if (format == null)
                format = key;
            if (shown.Length == 0)
                return format;
            if (format.Contains("{0"))
            {
                try { return string.Format(CultureInfo.CurrentCulture, format, shown); }
                catch (FormatException) { }
            }
            return format + ": " + string.Join(", ", shown.Select(a => a?.ToString() ?? "null"));
        }
    }

    /// <summary>An argument was invalid; <see cref="ParamName"/> names it.</summary>
    [Serializable]
    public class NorneniaArgumentException : NorneniaException
    {
        public NorneniaArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public NorneniaArgumentException(string paramName, LangString message)
            : base(null, MakeArgs(paramName, message))
        {
        }

        public string ParamName => args[0] as string;

        public override string Message => ((args[1] as LangString)?.Get() ?? args[1]?.ToString()) + " (" + ParamName + ")";
    }

    /// <summary>A key was not found; the text says which.</summary>
    [Serializable]
    public class NorneniaKeyNotFoundException : NorneniaException
    {
        public NorneniaKeyNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public NorneniaKeyNotFoundException(LangString message)
            : base(null, MakeArgs(message))
        {
        }

        public NorneniaKeyNotFoundException(Exception inner, LangString message)
            : base(null, inner, MakeArgs(message))
        {
        }

        public override string Message => (args[0] as LangString)?.Get() ?? args[0]?.ToString();
    }
}
