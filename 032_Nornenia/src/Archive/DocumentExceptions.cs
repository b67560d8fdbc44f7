/*
 * Defines the exceptions raised for document-level conflicts: not found, locked, not checked out,
 * protected by retention, modified since it was read, a missing retention definition, and user
 * abort. Each constructor packs its details into the base args array through MakeArgs. The typed
 * properties read those details back by slot index, so the order of the constructor arguments and
 * the property indices must stay in step. All of these classes load message text from
 * Strings.EXCEPTION_RESOURCES.
 */
namespace Nornenia.Archive
{
	using System;
	using System.Runtime.Serialization;

	using Nornenia.Utils;

	[Serializable]
	public class DocumentNotFoundException : NorneniaException
	{
		public DocumentNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public DocumentNotFoundException(object thrower, string eid)
			: base(thrower, MakeArgs(
				eid
				))
		{
		}

		public EID Eid
		{
			get
			{
				// The id is stored as a string, so each read parses a new EID from that text
				// rather than returning a stored instance.
				return new EID(args[0].ToString());
			}
		}

		public string EidString
		{
			get
			{
				return args[0].ToString();
			}
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

	}

	[Serializable]
	public class DocumentLockedException : NorneniaException
	{
		public DocumentLockedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public DocumentLockedException(object thrower, string eid)
			: base(thrower, MakeArgs(
				eid
				))
		{
		}

		public EID Eid
		{
			get
			{
				return new EID(args[0].ToString());
			}
		}

		public string EidString
		{
			get
			{
				return args[0].ToString();
			}
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

	}

	[Serializable]
	public class DocumentNotCheckedOutException : NorneniaException
	{
		public DocumentNotCheckedOutException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The check-out details are not stored as separate args. They are wrapped in one
		/// LangString in slot 0, whose arguments are passed in the order user, machine, status.
		/// </summary>
		public DocumentNotCheckedOutException(object thrower, CheckOutStatus status, string user, string machine)
			: base(thrower, MakeArgs(makeStatusText(status, user, machine)
				))
		{
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

		private static LangString makeStatusText(CheckOutStatus status, string user, string machine)
		{
			// The resource key depends on the status, and user, machine and status follow it as
			// the message arguments that the getters below read back by position 0, 1 and 2.
			return LangString.CreateOwnRes(transform(status), user, machine, status);
		}

		public string CheckOutUser
		{
			get
			{
				return getLangStringArg(0).ToString();
			}
		}

		public string CheckOutMachine
		{
			get
			{
				return getLangStringArg(1).ToString();
			}
		}

		public CheckOutStatus CheckOutStatus
		{
			get
			{
				// The status was boxed as an enum inside the LangString, so it is converted to int
				// and then cast back to CheckOutStatus.
				return (CheckOutStatus) Convert.ToInt32(getLangStringArg(2));
			}
		}

		private object getLangStringArg(int idx)
		{
			// Every getter goes through slot 0, which must hold the LangString built by
			// makeStatusText.
			var str = args[0] as LangString;
			return str.GetArg(idx);
		}


		private static string transform(CheckOutStatus status)
		{
			// CheckedIn and CheckedOutDiffMachine each get their own message. CheckedOutByOther
			// and any other status share the checked-out message.
			switch (status)
			{
				case CheckOutStatus.CheckedIn:
					return Nornenia.Strings.rstrNorneniaHelperDocCheckedInError;
				case CheckOutStatus.CheckedOutByOther:
					return Nornenia.Strings.rstrNorneniaHelperDocCheckedOutError;
				case CheckOutStatus.CheckedOutDiffMachine:
					return Nornenia.Strings.rstrErrNorneniaDocCheckedOutError;
				default:
					return Nornenia.Strings.rstrNorneniaHelperDocCheckedOutError;
			}
		}
	}

	[Serializable]
	public class RetentionDefinitionNotFound : NorneniaException
	{
		public RetentionDefinitionNotFound(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public RetentionDefinitionNotFound(object thrower, string docInfo)
			: base(thrower, MakeArgs(
				docInfo
				))
		{
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}
	}

	[Serializable]
	public class UserAbortException : NorneniaException
	{
		public UserAbortException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public UserAbortException(string message)
			: base(message)
		{
		}

		public UserAbortException()
		{
		}

		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

	}


	[Serializable]
	public class DocumentIsProtectedException : NorneniaException
	{
		public DocumentIsProtectedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public DocumentIsProtectedException(object thrower, EID eid, DateTime retentionDate)
			: base(thrower, MakeArgs(
				eid,
				retentionDate
				))
		{
		}

		public EID Eid
		{
			get
			{
				// Unlike the string-based exceptions above, the EID object itself is stored here,
				// and the 'as' cast yields null if slot 0 holds anything else.
				return args[0] as EID;
			}
		}

		public string EidString
		{
			get
			{
				return args[0].ToString();
			}
		}

		public DateTime RetentionDate
		{
			get
			{
				// Unboxing cast: slot 1 must hold a DateTime, as passed by the public constructor.
				return (DateTime) args[1];
			}
		}


		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

	}

	[Serializable]
	public class DocumentIsModifiedException : NorneniaException
	{
		public DocumentIsModifiedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public DocumentIsModifiedException(object thrower, EID eid, DateTime expectedLastModified, DateTime actualLastModified)
			: base(thrower, MakeArgs(
				eid,
				expectedLastModified,
				actualLastModified
				))
		{
		}

		public EID Eid
		{
			get
			{
				return args[0] as EID;
			}
		}

		public string EidString
		{
			get
			{
				return args[0].ToString();
			}
		}

		public DateTime ExpectedLastModified
		{
			get
			{
				// Slot 1 holds the expected timestamp and slot 2 the actual one, in the order they
				// were passed to MakeArgs.
				return (DateTime)args[1];
			}
		}

		public DateTime ActualLastModified
		{
			get
			{
				return (DateTime)args[2];
			}
		}


		protected override string ResourcePath()
		{
			return Strings.EXCEPTION_RESOURCES;
		}

	}
}
