/*
 * Local COM declaration of an item's custom property collection, enumerable through IEnumerable.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [DefaultMember("Item")]
    [Guid("0006303D-0000-0000-C000-000000000046")]
    public interface UserProperties : IEnumerable
    {
        /// <summary>
        /// Creates a named property of the given type; the last two COM arguments are optional and
        /// may be left missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(102)]
        [return: MarshalAs(UnmanagedType.Interface)]
        UserProperty Add([In][MarshalAs(UnmanagedType.BStr)] string Name, [In] OlUserPropertyType Type, [In][Optional][MarshalAs(UnmanagedType.Struct)] object AddToFolderFields, [In][Optional][MarshalAs(UnmanagedType.Struct)] object DisplayFormat);
    }
}
