/*
 * Serializable exception for a failed module load, with message-only, message-plus-inner and
 * deserialization constructors. Nested holds a fixed message for a second failure that comes after
 * the first one.
 */
using System;
using System.Runtime.Serialization;

namespace ModuleRuntime
{
	[Serializable]
	internal class ModuleLoadException : Exception
	{
		public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

		protected ModuleLoadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public ModuleLoadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		public ModuleLoadException(string message)
			: base(message)
		{
		}
	}
}
