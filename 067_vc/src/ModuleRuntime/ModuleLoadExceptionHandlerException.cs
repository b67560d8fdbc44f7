/*
 * Exception that carries both the primary failure (InnerException) and a later nested one, and
 * keeps the nested one through serialization. GetObjectData stores it under "NestedException"
 * typed as Exception, and the protected constructor reads it back under that same key, so the two
 * names must stay the same. ToString fills the format string with the type, the message, the
 * primary text and the nested text, and puts an empty string in place of each missing part. With
 * no inner or nested exception, both marked sections come out empty.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace ModuleRuntime
{
	[Serializable]
	internal class ModuleLoadExceptionHandlerException : ModuleLoadException
	{
		/// <summary>
		/// Placeholders are 0 type, 1 message, 2 primary exception text, 3 nested exception text.
		/// </summary>
		private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

		private Exception nestedException;

		protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			string name = "NestedException";
			Type typeFromHandle = typeof(Exception);
			// Runs after the base constructor has restored the standard exception fields.
			NestedException = (Exception)info.GetValue(name, typeFromHandle);
			GC.KeepAlive(this);
		}

		public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException)
			: base(message, innerException)
		{
			NestedException = nestedException;
		}

		public Exception NestedException
		{
			get
			{
				return nestedException;
			}
			set
			{
				nestedException = value;
			}
		}

		public override string ToString()
		{
			// A missing inner exception gives an empty section instead of throwing.
			string text = ((InnerException != null) ? InnerException.ToString() : string.Empty);
			string text2 = ((NestedException != null) ? NestedException.ToString() : string.Empty);
			object[] args = new object[4]
			{
				GetType(),
				(Message == null) ? string.Empty : Message,
				(text == null) ? string.Empty : text,
				(text2 == null) ? string.Empty : text2
			};
			string result = string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", args);
			GC.KeepAlive(this);
			return result;
		}

		[SecurityCritical]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data is written first, and the nested value is then added next to it.
			base.GetObjectData(info, context);
			Exception value = NestedException;
			Type typeFromHandle = typeof(Exception);
			info.AddValue("NestedException", value, typeFromHandle);
			GC.KeepAlive(this);
		}
	}
}
