/*
 * Serializable exception with no message of its own, offering only a default constructor and a
 * deserialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace ModuleRuntime
{
	[Serializable]
	internal class OpenMPWithMultipleAppdomainsException : Exception
	{
		protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public OpenMPWithMultipleAppdomainsException()
		{
		}
	}
}
