using System;
using System.Collections.Generic;
// using cyroRel.Forms.Resources.Localization; -- not built: names what exists nowhere
using Microsoft.Office.Interop.Outlook;
// using cyroRel.Common.Outlook; -- not built: names what exists nowhere
// using Item = Microsoft.Office.Interop.Outlook._MailItem; -- not built: unused alias of a type this project does not declare

namespace cyroRel.Forms.Controls.Archive
{
    /// <summary>
    /// Disposable, so callers must dispose it to release whatever it holds while building.
    /// </summary>
    public interface IFileInfoVisualBuilder : IDisposable
    {
        /// <summary>
        /// The existing files are passed in so the build can take into account what is already
        /// listed.
        /// </summary>
        List<FileInfoVisual> Build(object[] files, bool splitEmail, ICollection<FileInfoVisual> existingFiles);
    }
}
