// Stand-in for office.dll: the type library identity of the Office shared library, so that the embedded (NoPIA) copy of
// MsoCTPDockPosition in cyroRel.Forms ([TypeIdentifier] scope 2df8d04c-...) unifies with this assembly's enum at compile time.
using System.Runtime.InteropServices;

[assembly: Guid("2df8d04c-5bfa-101b-bde5-00aa0044de52")]
[assembly: ImportedFromTypeLib("Office")]
