using System;
using System.Collections.Generic;
using System.Reflection;

namespace Nornenia.Utils
{
    /// <summary>
    /// Loads the target assembly reflection-only inside its own app domain, so it can be unloaded
    /// on Dispose. Attribute values come back by value, and the attributes are rebuilt in the
    /// caller's domain.
    /// </summary>
    public class ReflectionOnlyAttributeReader: IDisposable
    {
        private AppDomain appDomain;
        private RemoteAttributeFinder attributeFinder;


        public ReflectionOnlyAttributeReader(string assemblyFile)
        {
            AppDomainSetup setup = new AppDomainSetup();
            AppDomainSetup current = AppDomain.CurrentDomain.SetupInformation;
            // The child domain probes for dependencies in the assembly's own folder, not in this
            // application's folder.
            setup.ApplicationBase = System.IO.Path.GetDirectoryName(assemblyFile);
            setup.ConfigurationFile = current.ConfigurationFile;

            AppDomain domain = null;
            try
            {
                domain = AppDomain.CreateDomain(assemblyFile, null, setup);
                var type = typeof(RemoteAttributeFinder);
                // Loads this library's assembly from its file path into the new domain.
                // RemoteAttributeFinder is a MarshalByRefObject, so the caller gets a proxy and
                // every later call crosses the domain boundary.
                attributeFinder = domain.CreateInstanceFromAndUnwrap(
                    type.Assembly.Location,
                    type.FullName) as RemoteAttributeFinder;
                attributeFinder.LoadAssembly(assemblyFile);
            }
            catch (Exception ex)
            {
                // The half-built domain is unloaded before rethrowing, so a failed load leaves no
                // domain behind.
                AppDomain.Unload(domain);
                throw ex;
            }

            // Set only after the load succeeds, so Dispose only ever unloads a fully set-up
            // domain.
            appDomain = domain;
        }


        public ReflectionOnlyAttributeReader(string directory, string assemblyName)
        {
            AppDomainSetup setup = new AppDomainSetup();
            AppDomainSetup current = AppDomain.CurrentDomain.SetupInformation;
            setup.ApplicationBase = directory;
            setup.ConfigurationFile = current.ConfigurationFile;
            if (!string.IsNullOrEmpty(current.PrivateBinPath))
            {
                // The target directory is probed first, then the current private paths; for
                // example "C:\plugins" and "bin" give "C:\plugins;bin".
                setup.PrivateBinPath = directory + ";" + current.PrivateBinPath;
            }
            else
            {
                setup.PrivateBinPath = directory;
            }


            AppDomain domain = null;
            try
            {
                domain = AppDomain.CreateDomain(assemblyName, null, setup);
                var type = typeof(RemoteAttributeFinder);
                attributeFinder = domain.CreateInstanceFromAndUnwrap(
                    type.Assembly.Location,
                    type.FullName) as RemoteAttributeFinder;
                attributeFinder.LoadAssembly(assemblyName, directory);
            }
            catch (Exception ex)
            {
                AppDomain.Unload(domain);
                throw ex;
            }

            appDomain = domain;
        }

        /// <summary>
        /// Runs in the caller's domain, so the attribute type must load here. Activator picks the
        /// constructor that matches the argument values. A named argument whose public field or
        /// property is not found is skipped silently.
        /// </summary>
        Attribute CreateInstance(Type type, AttributeArguments args)
        {
            Attribute att = (Attribute)Activator.CreateInstance(type, args.ConstructorArguments);
            List<NamedArgument> namedArgs = args.NamedArguments;
            if (namedArgs != null && namedArgs.Count > 0)
            {
                foreach (NamedArgument namedArg in namedArgs)
                {
                    if (namedArg.IsField)
                    {
                        FieldInfo field = type.GetField(namedArg.Name);
                        if (field != null)
                        {
                            field.SetValue(att, namedArg.Value);
                        }
                    }
                    else
                    {
                        PropertyInfo property = type.GetProperty(namedArg.Name);
                        if (property != null)
                        {
                            property.SetValue(att, namedArg.Value);
                        }
                    }
                }
            }
            return att;
        }

        /// <summary>
        /// gets the attribute of given a type from the class matching the full class name 
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <typeparam name="T">the attribute class/type to find</typeparam>
        /// <param name="className">full class name to find, e.g. Galaxy.Data</param>
        /// <returns></returns>
        public T FindCustomAttribute<T>(string className)
            where T: Attribute
        {
            // Null or empty is rejected here because the finder treats null as "assembly-level
            // attributes". The parameterless overloads use that path.
            if (string.IsNullOrEmpty(className))
            {
                throw new ArgumentNullException("className");
            }
            return FindCustomAttributeAny<T>(className);
        }

        /// <summary>
        /// gets the first attribute of given type. 
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T FindCustomAttribute<T>()
            where T : Attribute
        {
            return FindCustomAttributeAny<T>(null);
        }


        /// <summary>
        /// returns attribute of any type, without need to using generics
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public IList<Attribute> GetCustomAttributes(string className)
        {
            if (string.IsNullOrEmpty(className))
                throw new ArgumentNullException("className");

            return GetCustomAttributesAny(className);
        }

        /// <summary>
        /// returns attribute of any type, without need to using generics
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <param name="className"></param>
        /// <returns></returns>
        public IList<Attribute> GetCustomAttributes()
        {
            return GetCustomAttributesAny(null);
        }


        private T FindCustomAttributeAny<T>(string className)
            where T: Attribute 
        {

            AttributeArguments args = attributeFinder.GetCustomAttributesData<T>(className);
            // A null result from the finder means T is not on the target, and the method returns
            // null. Only the first match is rebuilt.
            return (T)(object)(args == null ? null : CreateInstance(typeof(T), args));
            
        }

        private IList<Attribute> GetCustomAttributesAny(string className)
        {
            IList<(string attributeType, AttributeArguments args)> args = 
                attributeFinder.GetAllCustomAttributesData(className);
            List<Attribute> result = new List<Attribute>(args.Count);
            foreach (var each in args)
            {
                // The name is assembly-qualified, so the caller's domain can load the type. When
                // it can't, Type.GetType returns null and that attribute is dropped, so the list
                // may be shorter than the finder's.
                Type type = Type.GetType(each.attributeType);
                if(type != null)
                    result.Add(CreateInstance(type, each.args));
            }
            return result;
        }


        /// <summary>
        /// Serializable because these cross the domain boundary by value. Every argument value they
        /// carry must be serializable too.
        /// </summary>
        [Serializable]
        class NamedArgument
        {
            public string Name;
            public bool IsField;
            public object Value;
        }

        [Serializable]
        class AttributeArguments
        {
            public object[] ConstructorArguments;
            public List<NamedArgument> NamedArguments;
        }

        /// <summary>
        /// This class must be run in another domain and outside of LoaderLock of the primary domain owner
        /// </summary>
        class RemoteAttributeFinder: MarshalByRefObject
        {
            private string basePath;
            private Assembly assembly;

            /// <summary>
            /// The reflection-only context does not resolve dependencies by itself. Without this
            /// handler, reading attribute data that refers to other assemblies fails.
            /// </summary>
            public RemoteAttributeFinder()
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += this.AppDomain_ReflectionOnlyAssemblyResolve;
            }

            ~RemoteAttributeFinder()
            {
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve -= this.AppDomain_ReflectionOnlyAssemblyResolve;
            }

            public override object InitializeLifetimeService()
            {
                // Lives until the owning domain is unloaded on Dispose.
                return null;
            }

            public void LoadAssembly(string assemblyName, string directory)
            {
                // basePath must be set before the load, because the resolve handler uses it for
                // dependencies pulled in during loading.
                this.basePath = directory;

                assembly = LoadAssemblyByName(assemblyName);
            }


            public void LoadAssembly(string assemblyFile)
            {
                this.basePath = System.IO.Path.GetDirectoryName(assemblyFile);

                assembly = Assembly.ReflectionOnlyLoadFrom(assemblyFile);
            }

            // =====================================================
            private IList<CustomAttributeData> GetCustomAttributesData(string className)
            {
                //because we're only matching against full class name, as currently being used,
                // we're taking just the class name and discarding the assembly info. Mainly because 
                // we don't want assembly name there to make a match.
                if (string.IsNullOrEmpty(className))
                {
                    // A null or empty name means attributes on the assembly itself.
                    return assembly.GetCustomAttributesData();
                }
                // Only the type name is kept, so "Galaxy.Data, Galaxy" matches as "Galaxy.Data". A
                // comma at index 0 is not stripped.
                int commaStart = className.IndexOf(',');
                if (commaStart > 0)
                {
                    className = className.Substring(0, commaStart);
                }

                Type classType = assembly.GetType(className);
                if (classType == null)
                {
                    // An unknown class throws, and the exception travels back across the domain
                    // boundary to the caller.
                    throw new KeyNotFoundException("Cannot find data for: "
                        + className + " in assembly: " + assembly.FullName);
                }
                return classType.GetCustomAttributesData();
            }


            public AttributeArguments GetCustomAttributesData<T>(string className)
                where T : Attribute
            {
                IList<CustomAttributeData> results = this.GetCustomAttributesData(className);

                // Matched by full name, not by Type: reflection-only types are distinct from
                // typeof(T). The assembly is not compared, so a same-named attribute from another
                // assembly also matches.
                string tname = typeof(T).FullName; // attribute type full name
                foreach (CustomAttributeData custAttData in results)
                {
                    if (string.Equals(custAttData.AttributeType.FullName, tname))
                    {
                        return new AttributeArguments
                        {
                            ConstructorArguments = this.GetConstructorArgs(custAttData),
                            NamedArguments = this.GetNamedArguments(custAttData)
                        };
                    }
                }
                return null;
            }

            /// <summary>
            /// returns all custom attributes associated with the given class, regardless of type
            /// </summary>
            /// <param name="className"></param>
            /// <returns></returns>
            public IList<(string argTypeName, AttributeArguments args)> 
                GetAllCustomAttributesData(string className)
            {
                IList<CustomAttributeData> results = GetCustomAttributesData(className);

                List<(string argTypeName, AttributeArguments args)> resultArgs =
                    new List<(string argTypeName, AttributeArguments args)>();

                foreach (CustomAttributeData custAttData in results)
                {
                    var typeName = custAttData.AttributeType.AssemblyQualifiedName;
                    // An attribute whose arguments can't be converted is left out, so one bad
                    // attribute does not fail the whole list.
                    try
                    {
                        var args = new AttributeArguments
                        {
                            ConstructorArguments = this.GetConstructorArgs(custAttData),
                            NamedArguments = this.GetNamedArguments(custAttData)
                        };
                        resultArgs.Add((typeName, args));
                    }
                    catch(Exception)
                    { //ignore if we're not able to create 
                    }
                }
                return resultArgs;
            }

            private List<NamedArgument> GetNamedArguments(CustomAttributeData att)
            {
                List<NamedArgument> args = new List<NamedArgument>();
                foreach (CustomAttributeNamedArgument arg in att.NamedArguments)
                {
                    NamedArgument result = new NamedArgument
                    {
                        IsField = arg.IsField,
                        Name = arg.MemberName,
                        Value = ConvertTypedArgument(arg.TypedValue)
                    };
                    args.Add(result);
                }
                return args;
            }

            private object[] GetConstructorArgs(CustomAttributeData att)
            {
                List<object> args = new List<object>(att.ConstructorArguments.Count);
                foreach (CustomAttributeTypedArgument arg in att.ConstructorArguments)
                {
                    args.Add(ConvertTypedArgument(arg));
                }
                return args.ToArray();
            }

            private object ConvertTypedArgument(CustomAttributeTypedArgument arg)
            {
                object value = null;
                // Null values, and values already of the declared type, pass through unchanged.
                if (arg.Value == null || arg.Value.GetType() == arg.ArgumentType)
                {
                    value = arg.Value;
                }
                else if (arg.ArgumentType.IsEnum)
                {
                    // CustomAttributeData reports enum arguments as their underlying integer, so
                    // they are rebuilt as the enum type here.
                    value = Enum.ToObject(arg.ArgumentType, arg.Value);
                }
                else if (arg.Value is System.Collections.ObjectModel.ReadOnlyCollection<CustomAttributeTypedArgument> items)
                {
                    Array array = Array.CreateInstance(arg.ArgumentType.GetElementType(), items.Count);
                    for (int i = 0; i < items.Count; i++)
                    {
                        array.SetValue(ConvertTypedArgument(items[i]), i);
                    }
                    value = array;
                }
                else if (arg.Value is Type)
                {
                    value = arg.Value;
                }
                else
                {
                    // Otherwise the raw value is handed to a constructor of the declared argument
                    // type.
                    value = Activator.CreateInstance(arg.ArgumentType, arg.Value);
                }
                return value;
            }

            // --------------------------------------------------

            private Assembly LoadAssemblyByName(string assemblyName)
            {
                AssemblyName assem = new AssemblyName(assemblyName);
                string assemblyPath = System.IO.Path.Combine(this.basePath, assem.Name);
                if (System.IO.File.Exists(assemblyPath + ".exe"))
                {
                    return Assembly.ReflectionOnlyLoadFrom(assemblyPath + ".exe");
                }
                if (System.IO.File.Exists(assemblyPath + ".dll"))
                {
                    return Assembly.ReflectionOnlyLoadFrom(assemblyPath + ".dll");
                }
                // With no file in basePath, it falls back to a reflection-only load by the full
                // display name.
                return Assembly.ReflectionOnlyLoad(assemblyName);
            }


            private Assembly AppDomain_ReflectionOnlyAssemblyResolve(
                object sender, ResolveEventArgs args)
            {
                if (string.IsNullOrEmpty(this.basePath))
                {
                    // Before LoadAssembly sets basePath, resolution is declined by returning null.
                    return null;
                }
                return LoadAssemblyByName(args.Name);
            }


        } // end of RemoteAttributeFinder

        /// <summary>
        /// gets the attribute of given a type from the class matching the full class name 
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <typeparam name="T">optional for anonymous type</typeparam>
        /// <param name="assemblyFile">full path to assembly to load</param>
        /// <param name="className">full class name, for example Galaxy.Data</param>
        /// <returns></returns>
        public static T FindAttribute<T>(string assemblyFile, string className)
            where T: Attribute
        {
            // Each call creates and unloads its own domain. For several lookups on one assembly,
            // keep a reader instance instead.
            using (ReflectionOnlyAttributeReader reader = new ReflectionOnlyAttributeReader(assemblyFile))
            {
                return reader.FindCustomAttribute<T>(className);
            }
        }


        /// <summary>
        /// gets the attribute of given a type. Class where the attribute is tagged on must be loaded before calling.
        /// =WILL NOT CREATE AN INSTANCE OF THE ATTRIBUTE CLASS.= So any method invokes on the attribute would fail.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="directory">directory where assemblyName is located</param>
        /// <param name="assemblyName">assembly file name without extension</param>
        /// <param name="className">full class name, for example Galaxy.Data</param>
        /// <returns></returns>
        public static T FindAttribute<T>(string directory, string assemblyName, string className)
            where T : Attribute
        {
            using (ReflectionOnlyAttributeReader reader = new ReflectionOnlyAttributeReader(directory, assemblyName))
            {
                return reader.FindCustomAttribute<T>(className);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The proxy is dropped first so it is not used after its domain is gone. Errors from
            // the unload are swallowed, since this also runs from the finalizer.
            this.attributeFinder = null;
            try
            {
                if (this.appDomain != null)
                {
                    AppDomain.Unload(this.appDomain);
                    this.appDomain = null;
                }
            }
            catch(Exception)
            {}
        }


        ~ReflectionOnlyAttributeReader()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }


}
