using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Office.Interop.Outlook;

namespace cyroRel.OutlookAddin
{
    /// <summary>
    /// ThisAddIn's two calls into cyroRel.Forms.OutlookFunctions. Their parameters are cyroRel.Forms' embedded (NoPIA,
    /// [TypeIdentifier]) MailItem; without an Outlook interop assembly the compiler cannot match that type to this
    /// assembly's own copy (CS1748), while the runtime unifies the two copies by type equivalence. So the calls are
    /// forwarded by reflection; the work is cyroRel.Forms'.
    /// </summary>
    internal static class OutlookFunctions
    {
        private static object call(string name, MailItem mailItem)
        {
            var method = typeof(cyroRel.Forms.OutlookFunctions).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .First(m => m.Name == name && m.GetParameters().Length == 1 &&
                            !typeof(IEnumerable).IsAssignableFrom(m.GetParameters()[0].ParameterType));
            try
            {
                return method.Invoke(null, new object[] { mailItem });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>cyroRel.Forms.OutlookFunctions.GetMailArchiveID.</summary>
        public static string GetMailArchiveID(MailItem mailItem) => (string)call(nameof(GetMailArchiveID), mailItem);

        /// <summary>cyroRel.Forms.OutlookFunctions.CreateMailItemFiles (the .msg file paths, as an array for ThisAddIn).</summary>
        public static string[] CreateMailItemFiles(MailItem mailItem) => ((IEnumerable<string>)call(nameof(CreateMailItemFiles), mailItem))?.ToArray();
    }
}
