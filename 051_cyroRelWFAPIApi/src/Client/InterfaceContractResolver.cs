using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Serialization;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Some operations of the API declare interface types as their result (List&lt;IWorkflowAction&gt;,
    /// IUserDelegation). JSON cannot name a class, so such a value is read into the one public,
    /// non-abstract class with a parameterless constructor that implements the interface in the
    /// interface's own assembly (WorkflowAction, UserDelegation, WorkflowUser). An interface with
    /// none or several such classes is left as it is.
    /// </summary>
    public class InterfaceContractResolver : DefaultContractResolver
    {
        private static readonly ConcurrentDictionary<Type, Type> Implementations = new ConcurrentDictionary<Type, Type>();

        protected override JsonContract CreateContract(Type objectType)
        {
            if (objectType.IsInterface && !typeof(IEnumerable).IsAssignableFrom(objectType))
            {
                var implementation = Implementations.GetOrAdd(objectType, FindImplementation);
                if (implementation != null)
                    return base.CreateContract(implementation);
            }
            return base.CreateContract(objectType);
        }

        private static Type FindImplementation(Type interfaceType)
        {
            Type[] types;
            try
            {
                types = interfaceType.Assembly.GetExportedTypes();
            }
            catch (Exception)
            {
                return null;
            }

            var candidates = types.Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition
                                             && interfaceType.IsAssignableFrom(t)
                                             && t.GetConstructor(Type.EmptyTypes) != null).Take(2).ToList();
            return candidates.Count == 1 ? candidates[0] : null;
        }
    }
}
