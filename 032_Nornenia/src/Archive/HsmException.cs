/*
 * Describes a failed operation against the hierarchical storage layer. The exception records a
 * localized operation name, a numeric error code and an error text in the args array.
 * HsmErrorCodes maps a fixed set of codes to localized messages. HsmErrorCodeText tries that map
 * first, then the system message for the code as an HRESULT, and finally a generic "Unknown Error"
 * string.
 */
namespace Nornenia.Archive
{
	using System;
	using System.Runtime.Serialization;
	using System.Runtime.InteropServices;

	using Nornenia.Utils;

	[Serializable]
	public class HsmException : NorneniaException
	{
		public enum HsmOp
		{
			/// <summary>
			/// The second group of names are aliases that share the values of the first group. A
			/// value given through an alias, for example GetFile, matches the same case in
			/// transformOp as retrive.
			/// </summary>
			archive = 0, retrive = 1, delete = 2, create = 3, extendRetention = 4, duplicate = 5,
			// names 062 (HsmFileAccess) uses
			SaveFile = archive, GetFile = retrive, DeleteFile = delete, Connect = create, ExtendRetentionTime = extendRetention, DuplicateFile = duplicate
		};

		public static class HsmErrorCodes
		{
			public static string ConvertToString(int errorCode)
			{
				switch (errorCode)
				{
					case NORNENIA_E_CRC_INVALID:
						return Strings.rstrNorneniaSharedArchivCheckFailed;

					case NORNENIA_E_STORE_READONLY:
						return Strings.rstrNorneniaSharedArchiveNotWritable;

					case NORNENIA_E_STORE_NOT_FOUND:
						return Strings.rstrNorneniaSharedStoreNotFound;

					case NORNENIA_E_HSM_FILE_NOT_FOUND:
						return Strings.rstrNorneniaSharedFileNotFound;

					case NORNENIA_E_TOO_BUSY:
						return Strings.rstrNorneniaSharedArchivBusy;

					case NORNENIA_E_HSM_FILE_PROTECTED:
						return Strings.rstrNorneniaSharedFileProtect;

					// A null result tells HsmErrorCodeText to fall back to the HRESULT lookup.
					default: return null;
				}
			}

			public const int NORNENIA_E_CRC_INVALID = unchecked((int)0x80041122);
			public const int NORNENIA_E_STORE_READONLY = unchecked((int)0x80041123);
			public const int NORNENIA_E_STORE_NOT_FOUND = unchecked((int)0x80041125);
			public const int NORNENIA_E_HSM_FILE_NOT_FOUND = unchecked((int)0x80041126);
			public const int NORNENIA_E_TOO_BUSY = unchecked((int)0x80041129);
			public const int NORNENIA_E_HSM_FILE_PROTECTED = unchecked((int)0x8004112a);
		};

		protected HsmException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		private static string transformOp(HsmOp operation)
		{
			switch(operation)
			{
				case HsmOp.create:
					return Nornenia.Strings.rstrHsmCreateOp;
				case HsmOp.archive:
					return Nornenia.Strings.rstrHsmArchiveOp;
				case HsmOp.retrive:
					return Nornenia.Strings.rstrHsmRetriveOp;
				case HsmOp.delete:
					return Nornenia.Strings.rstrHsmDeleteOp;
				case HsmOp.extendRetention:
					return Nornenia.Strings.rstrHsmExtendRetentionOp;
				case HsmOp.duplicate:
					return Nornenia.Strings.rstrHsmDuplicateOp;
				default:
					// Only values outside 0 to 5 reach this branch. For a cast integer such as 9,
					// the enum's ToString gives the text "9".
					return operation.ToString();
			}
		}

		public HsmException(object thrower, HsmOp operation, string errTxt, int errCode)
			: base(thrower, MakeArgs(
				LangString.CreateOwnRes(transformOp(operation)),
				errCode,
				errTxt
				))
		{
		}

		/// <summary>
		/// Same layout as the constructor above, with a parent exception added. The error text may
		/// be any object, because HsmErrorText calls ToString on it.
		/// </summary>
		public HsmException(object thrower, HsmOp operation, object errTxt, int errCode, Exception exParent)
			: base(thrower, exParent, MakeArgs(
				LangString.CreateOwnRes(transformOp(operation)),
				errCode,
				errTxt
				))
		{
		}


		public string Operation
		{
			get
			{
				return args[0].ToString();
			}
		}

		public int HsmErrorCode
		{
			get { return (int)args[1]; }
		}

		public string HsmErrorText
		{
			get { return (string)args[2].ToString(); }
		}

		public string HsmErrorCodeText
		{
			get
			{
				// Resolution order: a known code from HsmErrorCodes, then the message of the
				// exception that Marshal builds for the code. If GetExceptionForHR returns null
				// for a non-failure code, the resulting exception is swallowed and the formatted
				// fallback is used instead.
				int errCode = this.HsmErrorCode;

				var str = HsmErrorCodes.ConvertToString(errCode);
				if (!String.IsNullOrEmpty(str))
					return str;

				try
				{
					return Marshal.GetExceptionForHR(errCode).Message;
				}
				catch (Exception)
				{ }

				return String.Format("Unknown Error: 0x{0}", errCode);
			}
		}

		protected override string ResourcePath()
		
		{
			return Strings.EXCEPTION_RESOURCES;
		}
	};
}
