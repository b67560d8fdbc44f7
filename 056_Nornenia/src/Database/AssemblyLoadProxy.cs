/*
 * Loads and inspects plugin assemblies for a caller, and as a MarshalByRefObject it can be called
 * by reference across AppDomain boundaries. Constructing it hooks
 * LegacyAssemblyResolver.AssemblyResolve into the current domain's AssemblyResolve event, and
 * disposing or finalizing unhooks it. FindPluginTypes loads raw assembly bytes and returns the
 * assembly-qualified names of exported types that have a public parameterless constructor and
 * derive from, or implement, a given base type. Such a name can then be passed to CreateAndInvoke.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;

using log4net;

using Nornenia.Plugins;
using Nornenia.DB;

using cyroRel.Archive.API.Utils;

namespace Database
{
    class AssemblyLoadProxy : MarshalByRefObject, IDisposable
    {
        private static readonly ILog _log = LogManager.GetLogger(EmbeddedStrings.ReadPrefixedString(513));

        public AssemblyLoadProxy()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(LegacyAssemblyResolver.AssemblyResolve);
        }
        ~AssemblyLoadProxy()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        private void Dispose(bool isDisposing)
        {
            // Removing a newly built delegate works because delegates compare by method and
            // target. Dispose does not suppress finalization, so this can run twice, and removing
            // a handler that is no longer attached does nothing.
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(LegacyAssemblyResolver.AssemblyResolve);
            if (isDisposing)
            {
                // Only an explicit Dispose forces a full collection and waits for finalizers
                // before a generation-0 pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect(0);
            }
        }
        public string GetAssemblyFullName(string assemblyPath)
        {
            // A reflection-only load reads the metadata for the name without making the assembly's
            // code runnable in this domain.
            var assembly = Assembly.ReflectionOnlyLoadFrom(assemblyPath);
            return assembly.FullName;
        }
        public List<string> FindPluginTypes(Type baseType, byte[] assemblyFile)
        {
            List<string> list = new List<string>();
            try
            {
                // Loading from a byte array leaves no file path tied to the loaded assembly.
                Assembly assembly = Assembly.Load(assemblyFile);
                foreach (Type type in assembly.GetExportedTypes())
                {
                    // Set when any public instance constructor takes no arguments; a class with
                    // constructors (int) and () qualifies.
                    bool flag = false;
                    foreach (ConstructorInfo constructorInfo in
                            type.GetConstructors(BindingFlags.Instance | BindingFlags.Public))
                    {
                        if (constructorInfo.GetParameters().Length == 0)
                        {
                            flag = true;
                            break;
                        }
                    }
                    if (flag)
                    {
                        if (baseType.IsInterface)
                        {
                            // Compares exactly against every interface the type implements,
                            // including inherited ones.
                            if (Array.Exists(type.GetInterfaces(), i => i == baseType))
                            {
                                list.Add(type.AssemblyQualifiedName);
                            }
                        }
                        else
                        {
                            // IsSubclassOf excludes baseType itself, so only derived classes are
                            // listed.
                            if (type.IsSubclassOf(baseType))
                            {
                                list.Add(type.AssemblyQualifiedName);
                            }
                        }
                    }
                    else
                    {
                        // Interfaces have no constructors and always end up here, so they are
                        // logged rather than listed.
                        if (type.IsInterface)
                        {
                            _log.Debug(EmbeddedStrings.ReadPrefixedString(1) + type.FullName + EmbeddedStrings.ReadPrefixedString(120));
                        }
                        else if (type.IsAbstract)
                        {
                            _log.Debug(EmbeddedStrings.ReadPrefixedString(125) + type.FullName + EmbeddedStrings.ReadPrefixedString(120));
                        }
                        else
                        {
                            _log.Debug(EmbeddedStrings.ReadPrefixedString(236) + type.FullName + EmbeddedStrings.ReadPrefixedString(120));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while loading or scanning is logged, and the names gathered so far
                // are returned, possibly an empty or partial list.
                _log.Error(String.Format(EmbeddedStrings.ReadPrefixedString(450), new object[0]), ex);
            }

            return list;
        }
        public object CreateAndInvoke(string typeName, string methodName, Type[] argumentTypes, object[] arguments)
        {
            // The name must be assembly-qualified, as FindPluginTypes returns it, unless the type
            // lives in the calling assembly or mscorlib.
            Type type = Type.GetType(typeName);
            object obj = Activator.CreateInstance(type);
            // Selects the public method whose parameter types match argumentTypes exactly, which
            // picks one overload.
            MethodInfo method = type.GetMethod(methodName, argumentTypes);
            return method.Invoke(obj, arguments);
        }
        public object CreateRemoteInstance(string assemblyPath, string typeName)
        {
            // The first argument is taken as an assembly name, and the object is created in this
            // domain; a MarshalByRef type comes back as a proxy.
            return System.AppDomain.CurrentDomain.CreateInstanceAndUnwrap(
              assemblyPath,
              typeName
            );
        }
        /// <summary>
        /// A null lease means the remoting lifetime never expires, so the proxy stays reachable
        /// while the caller holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
