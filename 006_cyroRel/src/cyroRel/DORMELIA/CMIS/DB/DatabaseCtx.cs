using static Nornenia.DB.DBAccess;
using System;
using System.Data;

namespace cyroRel.DORMELIA.CMIS.DB
{
    /// <summary>
    /// Represents a database context that supports both owned and non-owned database connections.
    /// </summary>
    /// <remarks><para> The context encapsulates a <see cref="NorneniaDBConnection"/> and an optional <see
    /// cref="IDbTransaction"/>.  It provides factory methods to create contexts that either manage the lifetime of the
    /// connection and transaction  or delegate ownership to an external caller. If the context owns the connection, it
    /// is responsible for committing  the transaction and disposing of the connection. Otherwise, the caller must
    /// manage the transaction and  connection lifetime.</para>
    /// <para>Instances of <see cref="DatabaseCtx"/> are disposable. Use a <see langword="using"/> statement or call
    /// <see cref="Dispose"/> explicitly to release resources.</para></remarks>
    public sealed class DatabaseCtx : IDisposable
    {
        public NorneniaDBConnection Connection { get; }
        public IDbTransaction? Transaction { get; }
        public bool OwnConnection { get; private set; }

        public bool IsSharedConnection => !OwnConnection;

        private DatabaseCtx(NorneniaDBConnection connection, IDbTransaction? transaction, bool ownConnection)
        {
            Connection = connection;
            Transaction = transaction;
            this.OwnConnection = ownConnection;
        }

        /// <summary>
        /// Creates a database context that uses an externally managed database connection.
        /// </summary>
        public static DatabaseCtx CreateExternalDBContext(NorneniaDBConnection connection, IDbTransaction? transaction)
            => new DatabaseCtx(connection, transaction, false);

        /// <summary>
        /// Creates a database context that manages its own database connection.
        /// </summary>
        public static DatabaseCtx CreateOwnDBContext(NorneniaDBConnection connection, bool openTransaction)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }
            // An owned context opens its transaction here, so Commit and Dispose below act on a
            // transaction this context started.
            return new DatabaseCtx(connection, openTransaction ? connection.BeginTransaction() : null, true);

        }

        /// <summary>
        /// Commits the owned transaction.
        /// </summary>
        public void Commit()
        {
            // Only an owned context commits; for an external context the caller commits, and this
            // call changes nothing.
            if (OwnConnection)
            {
                Transaction?.Commit();
            }
            else
            {
                OwnConnection = false;
            }            
        }

        /// <summary>
        /// Releases resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing an owned context without calling Commit disposes the open transaction
            // uncommitted. An external connection and transaction are left to the caller.
            if (OwnConnection)
            {
                Transaction?.Dispose();
                Connection.Dispose();
            }
            else
            {
                OwnConnection = false;
            }
            GC.SuppressFinalize(this);
        }
    }
}
