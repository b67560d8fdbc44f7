/*
 * Local COM declaration of a single custom property whose only member here is its value.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [TypeIdentifier]
    [ComImport]
    [DefaultMember("Value")]
    [Guid("00063042-0000-0000-C000-000000000046")]
    public interface UserProperty
    {
        /// <summary>
        /// The value is marshalled as a VARIANT, so it reads and writes as object, and its runtime
        /// type follows the property's type.
        /// </summary>
        [DispId(0)]
        object Value
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.Struct)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            set;
        }
    }
}
