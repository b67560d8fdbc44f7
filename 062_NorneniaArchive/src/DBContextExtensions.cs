/*
 * Opens a database context either on a new connection built from archive configuration or on a
 * connection the caller already holds. Each operation has two overloads, one for
 * ArchiveSettings.Database and one for NorneniaConfigSection.Archive, with the same branching. A
 * null connection or context means a new connection is made and the transactional flag applies;
 * otherwise the caller's connection and transaction are wrapped and the flag is ignored. The
 * logger variants tag the connection with "Archive" and take their scheme from a separate
 * schemeSource configuration.
 */
using System.Data;

namespace Nornenia.Archive
{
    internal static class DBContextExtensions
    {
        /// <summary>
        /// Example: passing null with transactional true yields a context on a new connection from
        /// database.CreateConnection, while passing an open connection plus its transaction shares
        /// both.
        /// </summary>
        public static Nornenia.DB.DBAccess.DBContext OpenContext(this Nornenia.DB.DBAccess.NorneniaDBConnection connection, IDbTransaction transaction, bool transactional, ArchiveSettings.Database database)
        {
            if (connection == null)
            {
                return Nornenia.DB.DBAccess.DBContext.CreateOwnDBContext(database.CreateConnection(), transactional);
            }
            return Nornenia.DB.DBAccess.DBContext.CreateExternalDBContext(connection, transaction);
        }

        /// <summary>
        /// Same branching as the overload above, but the new connection is built from the section's
        /// connection string and dbType.
        /// </summary>
        public static Nornenia.DB.DBAccess.DBContext OpenContext(this Nornenia.DB.DBAccess.NorneniaDBConnection connection, IDbTransaction transaction, bool transactional, global::Nornenia.Archive.NorneniaConfigSection.Archive database)
        {
            if (connection == null)
            {
                return Nornenia.DB.DBAccess.DBContext.CreateOwnDBContext(new Nornenia.DB.DBAccess.NorneniaDBConnection(database.MakeConnectionString(), database.dbType), transactional);
            }
            return Nornenia.DB.DBAccess.DBContext.CreateExternalDBContext(connection, transaction);
        }

        /// <summary>
        /// schemeSource may differ from database, letting the logger connect through one
        /// configuration while taking the scheme from another.
        /// </summary>
        public static Nornenia.DB.DBAccess.DBContextLogger OpenLoggerContext(this Nornenia.DB.DBAccess.DBConnectionLogger connection, IDbTransaction transaction, bool transactional, ArchiveSettings.Database database, ArchiveSettings.Database schemeSource)
        {
            if (connection == null)
            {
                return Nornenia.DB.DBAccess.DBContextLogger.CreateOwnDBContext(database.CreateLoggerConnection("Archive", schemeSource), transactional);
            }
            return Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(connection, transaction);
        }

        public static Nornenia.DB.DBAccess.DBContextLogger OpenLoggerContext(this Nornenia.DB.DBAccess.DBConnectionLogger connection, IDbTransaction transaction, bool transactional, global::Nornenia.Archive.NorneniaConfigSection.Archive database, global::Nornenia.Archive.NorneniaConfigSection.Archive schemeSource)
        {
            if (connection == null)
            {
                return Nornenia.DB.DBAccess.DBContextLogger.CreateOwnDBContext(Nornenia.DB.DBAccess.ConnectDBLogger("Archive", database.MakeConnectionString(), database.dbType, schemeSource.dbScheme), transactional);
            }
            return Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(connection, transaction);
        }

        /// <summary>
        /// Reuse variant: a non-null context hands its own Connection and Transaction to the new
        /// context, so both work inside the same transaction.
        /// </summary>
        public static Nornenia.DB.DBAccess.DBContextLogger ReuseLoggerContext(this Nornenia.DB.DBAccess.DBContextLogger context, bool transactional, ArchiveSettings.Database database, ArchiveSettings.Database schemeSource)
        {
            if (context == null)
            {
                return Nornenia.DB.DBAccess.DBContextLogger.CreateOwnDBContext(database.CreateLoggerConnection("Archive", schemeSource), transactional);
            }
            return Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(context.Connection, context.Transaction);
        }

        /// <summary>
        /// Same as above for the config-section type; a null context builds a new logger connection
        /// from the section's connection string, dbType and the schemeSource scheme.
        /// </summary>
        public static Nornenia.DB.DBAccess.DBContextLogger ReuseLoggerContext(this Nornenia.DB.DBAccess.DBContextLogger context, bool transactional, global::Nornenia.Archive.NorneniaConfigSection.Archive database, global::Nornenia.Archive.NorneniaConfigSection.Archive schemeSource)
        {
            if (context == null)
            {
                return Nornenia.DB.DBAccess.DBContextLogger.CreateOwnDBContext(Nornenia.DB.DBAccess.ConnectDBLogger("Archive", database.MakeConnectionString(), database.dbType, schemeSource.dbScheme), transactional);
            }
            return Nornenia.DB.DBAccess.DBContextLogger.CreateExternalDBContext(context.Connection, context.Transaction);
        }
    }

}
