// Stand-in for the COM interop assembly of PAMSERVUTILLib (NorneniaCrypto), which no registry
// serves and the repo does not hold. The CLSID is the one 062 Crypter.cs itself names
// (A83912C3-A825-428C-8099-25D5EF7FFCE9); the stand-in activates that registered COM server and
// calls its EncryptString/DecryptString properties late-bound (IDispatch), so it works wherever
// the real server is registered and fails with the COM error where it is not.
// Limitation: the object is a managed wrapper, not the RCW itself, so Marshal.ReleaseComObject on
// it (as Crypter does) is refused; the wrapper releases the COM object in Dispose/finalisation.
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace PAMSERVUTILLib
{
    public interface INorneniaCrypto
    {
        object get_EncryptString(string text);

        string get_DecryptString(object encrypted);
    }

    public class NorneniaCryptoClass : INorneniaCrypto, IDisposable
    {
        public static readonly Guid Clsid = new Guid("A83912C3-A825-428C-8099-25D5EF7FFCE9");

        private object com;

        public NorneniaCryptoClass()
        {
            com = Activator.CreateInstance(Type.GetTypeFromCLSID(Clsid, true));
        }

        public object get_EncryptString(string text) => Get("EncryptString", text);

        public string get_DecryptString(object encrypted) => (string)Get("DecryptString", encrypted);

        private object Get(string property, object arg)
        {
            if (com == null)
                throw new ObjectDisposedException(nameof(NorneniaCryptoClass));
            return com.GetType().InvokeMember(property, BindingFlags.GetProperty, null, com, new[] { arg });
        }

        public void Dispose()
        {
            if (com != null && Marshal.IsComObject(com))
                Marshal.ReleaseComObject(com);
            com = null;
            GC.SuppressFinalize(this);
        }

        ~NorneniaCryptoClass()
        {
            if (com != null && Marshal.IsComObject(com))
                Marshal.ReleaseComObject(com);
        }
    }
}
