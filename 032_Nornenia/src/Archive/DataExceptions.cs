/*
 * Defines two archive exceptions that carry their details in the base class's args array and read
 * them back by position. NorneniaDataCorruptionException holds an expected and a current string,
 * and FileIdTypeInvalidException holds a store type name. Both load their message text from
 * Strings.EXCEPTION_RESOURCES.
 */
namespace Nornenia.Archive
{
	using System;
	using System.Runtime.Serialization;

	using Nornenia.Utils;

	[Serializable]
	public class NorneniaDataCorruptionException : NorneniaException
	{
		protected NorneniaDataCorruptionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public NorneniaDataCorruptionException(object thrower, string expected, string current)
			: base(thrower, MakeArgs(
				expected,
				current
				))
		{
		}

		public string Expected
		{
			get
			{
				// Each index must match the argument's position in the MakeArgs call: Expected is
				// slot 0 and Current is slot 1. Because of the 'as' cast, the getter returns null
				// when the slot holds something other than a string.
				return args[0] as string;
			}
		}

		public string Current
		{
			get
			{
				return args[1] as string;
			}
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}
	}

	[Serializable]
	public class FileIdTypeInvalidException : NorneniaException
	{
		protected FileIdTypeInvalidException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public FileIdTypeInvalidException(object thrower, string storeTypeName)
			: base(thrower, MakeArgs(
				storeTypeName
				))
		{
		}

		public string StoreTypeName
		{
			get
			{
				return args[0] as string;
			}
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}
	}
}
