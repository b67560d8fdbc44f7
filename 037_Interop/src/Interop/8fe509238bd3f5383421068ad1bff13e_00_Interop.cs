namespace Interop {
	/// <summary>
	/// The interface ID must match the native interface exactly. Because the interface derives
	/// directly from IUnknown, the methods below map to vtable slots in declaration order.
	/// Reordering, inserting or removing a method shifts every later slot, so calls land on the
	/// wrong native function.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("a08ce4d0-fa25-44ab-b57c-c7b1c323e0b9")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeHandleProvider {
		/// <summary>
		/// With PreserveSig the HRESULT comes back as the int result and is never turned into an
		/// exception, so callers must check it themselves. The handle is written through the
		/// pointer, which must point at writable storage such as a local.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetHandle(Interop.INativeContext context, nint* handle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetParentHandle(Interop.INativeContext context, nint* parentHandle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetWindowHandle(Interop.INativeContext context, nint* windowHandle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetIdentifier(System.Guid* identifier);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int QueryValue(Interop.INativeContext context, int index, int* value);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Attach(Interop.INativeContext context, nint handle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetCount(int* count);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetPointer(nint* pointer);
	}
	/// <summary>
	/// The slot order here is fixed by the native vtable, as with the other IUnknown-based
	/// interfaces in this file.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("b63ea76d-1f85-456f-a19c-48159efa858b")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeContext {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Initialize(nint handle, ref System.Guid classId, ref System.Guid interfaceId, nint result);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Resolve(int index, ref System.Guid interfaceId, nint result);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Bind(nint target, ref System.Guid interfaceId, nint result);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Configure(int option, int value, nint data);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				unsafe int GetFlags(uint* flags);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Advise(uint cookie, ref Interop.INativeCommandSink sink);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Release(nint resource);
	}
	/// <summary>
	/// The attribute order differs from the other declarations, but it has no effect. Only the GUID
	/// and the method order matter to the binding.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.GuidAttribute("BB2E617C-0920-11d1-9A0B-00C04FC2D6C1")]
		internal interface INativeEnumerator {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Enumerate(nint handle, uint flags, nint data, ref Interop.IntRange range, int count, ref int fetched);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Dispose(nint handle);
	}
	/// <summary>
	/// Sequential layout is the default for C# structs, so the field order here is the native
	/// memory order. Swapping First and Second changes which native value each field receives.
	/// </summary>
	internal struct IntPair {
		internal int First;
		internal int Second;
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("b3a4b685-b685-4805-99d9-5dead2873236")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeConnector {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Connect(nint source, nint target, nint context);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Open(nint source, nint target, ref nint result);
	}
	/// <summary>
	/// This interface has ten slots after IUnknown. Adding or removing one breaks every call to the
	/// slots after it.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("0000000e-0000-0000-C000-000000000046")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeObjectRegistry {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Register(nint item);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Unregister(nint item);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Clear();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Add(nint entry);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Remove(nint entry);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Contains(nint value);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int AttachItem(nint owner, nint item);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int DetachItem(nint owner, nint item);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Lock(nint target);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Unlock(nint owner);
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("000214FE-0000-0000-C000-000000000046")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeNotifier {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Notify(nint handle, int code);
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.GuidAttribute("0000010c-0000-0000-C000-000000000046")]
		internal interface INativeIdentity {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int GetIdentity(out System.Guid identity);
	}
	/// <summary>
	/// Methods without PreserveSig have their HRESULT checked by the runtime. A failing code
	/// becomes a COMException, and the declared void stands in for the HRESULT return.
	/// </summary>
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.GuidAttribute("000214E3-0000-0000-C000-000000000046")]
		internal interface INativeSurface {
		void GetHandle(out nint handle);
		/// <summary>
		/// A bool parameter in a COM interface marshals as a 4-byte Win32 BOOL by default, not as a
		/// single byte.
		/// </summary>
		void SetVisible(bool visible);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Show(nint message);
		void SetEnabled(bool enabled);
		void SetStyle(uint style);
		void Invalidate();
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Draw(nint previous, ref Interop.SurfaceSettings settings, nint browser, ref Interop.RectInt bounds, ref nint result);
		void Update();
		void Measure(ref Interop.SurfaceSettings settings);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Paint(uint reserved, nint callback, int parameter);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Refresh();
		void SetClip(nint item, uint flags);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Query(uint kind, ref System.Guid interfaceId, ref nint result);
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.GuidAttribute("1079acfc-29bd-11d3-8e0d-00c04f6837d5")]
		internal interface INativeHandleSource {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int GetIdentity(out System.Guid identity);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Attach(nint handle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Detach(ref nint handle);
	}
	/// <summary>
	/// This struct mixes pointer-sized and 4-byte fields. Its size and the offset of Owner
	/// therefore differ between 32-bit and 64-bit processes, and the native side must be built for
	/// the same bitness.
	/// </summary>
	internal struct NativeRegion {
		internal nint Left;
		internal nint Top;
		internal uint Flags;
		internal nint Owner;
	}
	/// <summary>
	/// A delegate handed to native code as a function pointer must stay referenced from managed
	/// code for as long as native code can call it. Otherwise the garbage collector may collect it
	/// and the next callback fails.
	/// </summary>
	internal delegate nint MessageHookProc(int nCode, nint wParam, nint lParam);
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("48addd32-3ca5-4124-abe3-b5a72531b207")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeDataTransfer {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Transfer(nint source, nint target);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int SetMode(uint mode);
		/// <summary>
		/// The ulong size field is always 8 bytes regardless of process bitness, unlike the nint
		/// arguments around it.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Copy(nint source, uint flags, ulong size, uint attributes, ref System.Guid formatId, nint data, ref System.Guid interfaceId, nint result);
	}
	/// <summary>
	/// The values are distinct powers of two so they can be combined with bitwise OR. None is zero,
	/// which means no bits are set, and its position in the list does not change its value.
	/// </summary>
	internal enum ConnectionFlags : int {
		Read = 1,
		Write = 2,
		Execute = 4,
		Delete = 8,
		Share = 16,
		Append = 32,
		Exclusive = 64,
		None = 0,
	}
	/// <summary>
	/// Kind is a 2-byte field followed by a pointer-sized one. Sequential layout inserts padding
	/// after Kind, 2 bytes on 32-bit and 6 on 64-bit, to align Handle.
	/// </summary>
	internal struct NativeRecord {
		internal ushort Kind;
		internal nint Handle;
		internal int Width;
		internal int Height;
		internal int Depth;
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("3D8B0590-F691-11d2-8EA9-006097DF5BD4")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeValueStore {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int SetValue(int value);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int GetValue(ref int value);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int SetHandle(nint handle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int TryGetValue(ref int value);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Store(int key, nint handle, uint flags);
	}
	/// <summary>
	/// With CharSet.Auto, Name marshals as UTF-16 on Windows NT-family systems. It is stored inline
	/// as exactly 128 characters, so it holds at most 127 characters plus the terminator, and
	/// longer strings are truncated.
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		internal struct NativeEntryInfo {
		/// <summary>
		/// Size is often set by the caller to the byte size of the struct. If so, it must be
		/// computed with Marshal.SizeOf rather than sizeof, because the marshaled string buffer
		/// counts toward the size.
		/// </summary>
		internal uint Size;
		internal uint Version;
		internal uint Attributes;
		internal uint Reserved;
		internal uint Id;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 128)]
				internal string Name;
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		[System.Runtime.InteropServices.GuidAttribute("ADD8BA80-002B-11D0-8F0F-00C04FD7D062")]
		internal interface INativeCallbackRegistrar {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Register(nint callback);
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("c46ca590-3c3f-11d2-bee6-0000f805ca57")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeStorageAccess {
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Open(Interop.StorageContext context, nint source, nint target, nint owner);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Read(Interop.StorageContext context, Interop.ConnectionState state, nint buffer, nint options, ref uint size);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Write(Interop.StorageContext context, Interop.WriteMode mode, nint buffer, out nint result);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Seek(Interop.StorageContext context, Interop.SeekMode mode, nint buffer, out nint position, ref uint size);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Enumerate(Interop.StorageContext context, int index, nint filter, ref System.Guid interfaceId, nint result);
	}
	/// <summary>
	/// This struct has no CharSet, so it uses the default Ansi marshaling. Path is an inline buffer
	/// of 260 single-byte characters, leaving 259 usable characters after the terminator.
	/// </summary>
	internal struct NativeFileEntry {
		internal uint Attributes;
		internal System.Guid Identifier;
		/// <summary>
		/// Nested structs are laid out inline in field order, so changing the layout of IntRange,
		/// IntPair or SizeInfo also moves every field that follows.
		/// </summary>
		internal Interop.IntRange Stamp;
		internal Interop.IntPair Dimensions;
		internal uint Sequence;
		internal Interop.SizeInfo Accessed;
		internal Interop.SizeInfo Modified;
		internal Interop.SizeInfo Created;
		internal uint Size;
		internal uint Offset;
		[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
				internal string Path;
	}
	internal struct NativeProcessInfo {
		internal uint ProcessId;
		internal uint ThreadCount;
		internal uint PriorityClass;
		internal uint ParentId;
		internal uint SessionId;
		internal nint ProcessHandle;
		internal nint BaseAddress;
		internal nint MinAddress;
		internal nint MaxAddress;
		/// <summary>
		/// Unlike the ByValTStr fields elsewhere, this string marshals as a pointer to a separate
		/// null-terminated buffer, not as inline characters. Its width follows the default Ansi
		/// character set.
		/// </summary>
		internal string Command;
		internal uint Revision;
		internal nint AccessToken;
	}
	[System.Runtime.InteropServices.ComImport]
		[System.Runtime.InteropServices.GuidAttribute("43826d1e-e718-42ee-bc55-a1e261c37bfe")]
		[System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
		internal interface INativeCommandSink {
		/// <summary>
		/// All arguments are raw pointers or handles. Ownership and lifetime of what they point to
		/// stay with the caller unless the native contract says otherwise.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Execute(nint handle, nint command, nint input, nint output);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Cancel(nint sink);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Configure(int option, nint handle);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Reset(int value, nint data);
		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
				int Submit(nint target, int command, nint data);
	}
}
