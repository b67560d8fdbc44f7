/*
 * Models one setup's four-part version, its status and its database row id, and reads the latest
 * active version of each setup type from the DB_COMPONENT_STATUS table. GetAllSetups runs one
 * query on a command from the given connection and transaction, builds a SetupVersion per row and
 * attaches the row id through SetVersionId, while the version strings and intVersion derive from
 * the four numbers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace Nornenia.DB
{
	/// <summary>
	/// Data base access class. 
	/// Reimplemented as an extensible class for a better separation of logic.
	/// </summary>
	public partial class DBAccess
	{
		#region Nested class SetupVersion

		public partial class SetupVersion
		{
			public          int    Major     { get; private set; }
			public          int    Minor     { get; private set; }
			public          int    Build     { get; private set; }
			public          int    Revision  { get; private set; }
			public          string SetupType { get; }
			/// <summary>
			/// Stays null until SetVersionId is called, because the constructor does not set it.
			/// </summary>
			public          int?   VersionId { get; private set; }
			public          ComponentStatus Status { get; internal set; }

			public SetupVersion(string setupType, int major, int minor, int build, int revision, ComponentStatus status)
			{
				SetupType = setupType?? throw new ArgumentNullException(nameof(setupType));

				Major     = major;
				Minor     = minor;
				Build     = build;
				Revision  = revision;
				Status    = status;
			}

			internal long intVersion
			{
				get
				{
					return ((long) Major  * 1_000_000_000) + ((long) Minor * 1_000_000) + ((long) Build * 1_000) + Revision;
				}
			}

			internal string VersionString
			{
				get
				{
					return $"{SetupType} {Major}.{Minor}.{Build}.{Revision}";
				}
			}
			protected internal string VersionStringUnderline
			{
				get
				{
					return $"{SetupType}: {Major}.{Minor}.{Build}.{Revision}";
				}
			}
			protected internal void SetVersionId(int? versionId)
			{
				VersionId = versionId;
			}

			/// <summary>
			/// Copy this SetupVersion to another SetupVersion.
			/// The status and version id won't be copied!
			/// </summary>
			public static SetupVersion CastFrom<T>(T derivedClass) where T : SetupVersion
			{
				// Builds a plain SetupVersion from the derived object's setup type, four version
				// parts and status, so VersionId of the result stays null.
				return new SetupVersion(derivedClass.SetupType, derivedClass.Major, derivedClass.Minor, derivedClass.Build, derivedClass.Revision, derivedClass.Status);
			}

			public static List<SetupVersion> GetAllSetups(NorneniaDBConnection connection, IDbTransaction transaction, string schema)
			{
				List<SetupVersion> assemblies = new List<SetupVersion>();

				// A DBConnectionLogger's DefaultSchema wins over the schema argument, and other
				// connections use the argument.
				string defaultSchema = (connection is DBConnectionLogger c)? c.DefaultSchema : null;
				string   theSchema   = defaultSchema?? schema;

				// Without the table the list comes back empty, so callers see no setups installed
				// yet.
				if (!connection.TableExists(theSchema + ".DB_COMPONENT_STATUS", transaction))
					return assemblies; // first upgrade

				using (NorneniaDBCommand cmd = connection.CreateCommand(transaction))
				{
					// The inner query picks, per setup type, the highest ORDERING among rows with
					// ACTIVE = 1 and STATUS other than 0, and the join returns the row at that
					// ordering. AddParameterIn returns the name after any prefixing, so the
					// placeholder in the SQL matches the added parameter.
					cmd.CommandText = 
						"SELECT DB_COMPONENT_STATUS.SETUP_TYPE, DB_COMPONENT_STATUS.NUMBER_MANDANT, DB_COMPONENT_STATUS.NUMBER_PROGRAM_MAIN, DB_COMPONENT_STATUS.NUMBER_RELEASE, "
						+ "DB_COMPONENT_STATUS.NUMBER_PROGRAM_TEST, DB_COMPONENT_STATUS.STATUS, DB_COMPONENT_STATUS.COMPONENT_STATUS_ID FROM " + theSchema + ".DB_COMPONENT_STATUS "
						+ "JOIN (SELECT SETUP_TYPE, MAX(ORDERING) AS ORDERING FROM " + theSchema + ".DB_COMPONENT_STATUS "
						+ "WHERE ORDERING IN (SELECT ORDERING FROM " + theSchema + ".DB_COMPONENT_STATUS WHERE ACTIVE = " + cmd.AddParameterIn("Active", DbType.Int32, 1)
						+ " AND STATUS <> " + cmd.AddParameterIn("Status", DbType.Int32, 0)
						+ ") GROUP BY SETUP_TYPE) LATEST ON DB_COMPONENT_STATUS.SETUP_TYPE = LATEST.SETUP_TYPE AND DB_COMPONENT_STATUS.ORDERING = LATEST.ORDERING";

					using (IDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							string setupType = GetValue<string>(reader, 0);
							// Column order maps NUMBER_MANDANT, NUMBER_PROGRAM_MAIN,
							// NUMBER_RELEASE and NUMBER_PROGRAM_TEST onto Major, Minor, Build and
							// Revision.
							int major    = ReadNumeric(reader, 1, 0);
							int minor    = ReadNumeric(reader, 2, 0);
							int build    = ReadNumeric(reader, 3, 0);
							int revision = ReadNumeric(reader, 4, 0);
							ComponentStatus status   = (ComponentStatus) ReadNumeric(reader, 5, 0);
							int versionId            = ReadNumeric(reader, 6, 0);
							SetupVersion setupVersion = new SetupVersion(setupType, major, minor, build, revision, status);
							setupVersion.SetVersionId(versionId);
							assemblies.Add(setupVersion);
						}
					}
				}

				return assemblies;
			}

			public override string ToString()
			{
				StringBuilder sb = new StringBuilder();
				// An unset VersionId prints as "-".
				sb.Append("VersionId: ").AppendLine(VersionId?.ToString() ?? "-");
				sb.Append("Setup:     ").AppendLine(VersionString);
				sb.Append("Status:    ").Append(Status);

				return sb.ToString();
			}
		} // end nested type

		#endregion
	}
}
