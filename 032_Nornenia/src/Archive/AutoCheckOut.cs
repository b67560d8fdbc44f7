/*
 * Scoped checkout guard for a document. The constructor checks the document out through the
 * archive connection unless CheckOutStatus.IsSelfCheckOut() already reports true. Disposal checks
 * it back in, so the guard suits a using block. Calling KeepCheckedOut before disposal leaves the
 * checkout in place.
 */
using System;
using Serilog;
namespace Nornenia.Archive;

public class AutoCheckOut: IDisposable
{
    static readonly Serilog.ILogger Log = Serilog.Log.ForContext(Serilog.Core.Constants.SourceContextPropertyName, nameof(AutoCheckOut), false);

    /// <summary>
    /// A non-null _conn means this instance made a checkout that is still pending undo;
    /// UndoCheckOut and KeepCheckedOut both clear it.
    /// </summary>
    private INorneniaArchive? _conn;
    private EID? _file;

    public AutoCheckOut (EID eid, IDocument doc, INorneniaArchive conn)
    {
        _conn = null;
        _file = null;
        if (!doc.CheckOutStatus.IsSelfCheckOut())
        {
            Log.InfoFormat("check out {id} by {user} on {machine}", eid, conn.User, conn.Machine);
            var result = conn.CheckOut(eid, true);
            // Only an InternalDoc gets its local status fields updated to mirror the new checkout;
            // other IDocument implementations are left untouched here.
            if (doc is InternalDoc mDoc)
            {
                mDoc.CheckOutStatus = Archive.CheckOutStatus.CheckedOut;
                mDoc.CheckOutUser = conn.User;
                mDoc.CheckOutMachine = conn.Machine;
            }
            _file = eid;
            _conn = conn;
        }
    }

    public void UndoCheckOut ()
    {
        if (_conn != null)
        {
            Log.InfoFormat("undo check out {id} by {user} on {machine}", _file, _conn.User, _conn.Machine);

            _conn.CheckIn(_file!);
            // Clearing _conn turns any later call into a no-op, including the one from Dispose, so
            // the file is checked in at most once.
            _conn = null;
        }

    }

    public void KeepCheckedOut ()
    {
        _conn = null;
    }

    /// <summary>
    /// True whenever no checkout is pending: the document was already self-checked-out at
    /// construction, or UndoCheckOut or KeepCheckedOut has run.
    /// </summary>
    public bool AlreadyCheckedOut => _conn == null;

    void IDisposable.Dispose ()
    {
        UndoCheckOut();
    }
}
