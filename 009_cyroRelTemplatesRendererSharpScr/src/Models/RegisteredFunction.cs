using System;
using System.Reflection;

namespace cyroRel.Templates.Renderer.SharpScript.Models
{
    /// <summary>
    /// A public method of a registered function object, callable from templates with call().
    /// </summary>
    public class RegisteredFunction
    {
        public RegisteredFunction(MethodInfo method, object instance)
        {
            Method = method ?? throw new ArgumentNullException(nameof(method));
            Instance = instance;
        }

        /// <summary>Name the function is called by (the method name).</summary>
        public string Name => Method.Name;

        public MethodInfo Method { get; }

        /// <summary>The object the method is invoked on.</summary>
        public object Instance { get; }
    }
}
