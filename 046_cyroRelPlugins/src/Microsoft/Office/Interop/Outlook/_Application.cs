/*
 * Local COM declaration of the Outlook application object, giving its name, item creation and
 * namespace access.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        [DispId(12289)]
        string Name { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(12289)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        /// <summary>
        /// Returns a plain IDispatch object; callers cast it to the item interface that matches
        /// ItemType.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem([In] OlItemType ItemType);

        /// <summary>
        /// Builds an item from a template file path; InFolder is optional and may be left missing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(267)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItemFromTemplate([In][MarshalAs(UnmanagedType.BStr)] string TemplatePath, [In][Optional][MarshalAs(UnmanagedType.Struct)] object InFolder);

        /// <summary>
        /// Returns the NameSpace selected by the Type string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(272)]
        [return: MarshalAs(UnmanagedType.Interface)]
        NameSpace GetNamespace([In][MarshalAs(UnmanagedType.BStr)] string Type);
    }
}
