/*
 * Resolves serialized type names back to types during deserialization. Names with a fixed prefix
 * are looked up in cyroRel.Common, and all others in their recorded assembly. Writing names is
 * left to the base binder.
 */
using System;
using System.Runtime.Serialization;

namespace cyroRel.Common.Serialization
{
    internal sealed class CustomizedBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            string exeAssembly = "Nornenia.Unify.";
            // Names with this prefix are resolved in cyroRel.Common; the assembly name that was
            // recorded is ignored.
            if (typeName.StartsWith(exeAssembly))
            {
                typeToDeserialize = Type.GetType(typeName + ", cyroRel.Common");
            }
            else
            {
                typeToDeserialize = Type.GetType($"{typeName}, {assemblyName}");
            }

            // Type.GetType returns null when the type cannot be found, and that null is returned
            // unchanged.
            return typeToDeserialize;
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            base.BindToName(serializedType, out assemblyName, out typeName);
        }
    }
}
