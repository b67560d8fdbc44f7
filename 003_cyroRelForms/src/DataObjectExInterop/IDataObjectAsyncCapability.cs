/*
 * Exposes a COM data object's asynchronous-operation support to managed code; the method order
 * must match the native vtable, since ComImport binds calls by slot.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows;

namespace cyroRel.Forms.DataObjectExInterop;

[ComImport]
[Guid("3D8B0590-F691-11d2-8EA9-006097DF5BD4")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IDataObjectAsyncCapability
{
    /// <summary>
    /// PreserveSig returns each HRESULT as the uint result instead of throwing, so callers must
    /// check it.
    /// </summary>
    [PreserveSig]
    uint SetAsyncMode([MarshalAs(UnmanagedType.Bool)] bool fDoOpAsync);
    [PreserveSig]
    uint GetAsyncMode([MarshalAs(UnmanagedType.Bool)] out bool fIsOpAsync);
    [PreserveSig]
    uint StartOperation(IBindCtx? reserved);
    [PreserveSig]
    uint InOperation([MarshalAs(UnmanagedType.Bool)] out bool fInAsyncOp);
    [PreserveSig]
    uint EndOperation(int hResult, IBindCtx? reserved, DragDropEffects dwEffects);
}
