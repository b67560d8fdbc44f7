/*
 * Encrypts strings into an opaque object, and decrypts them back, through a COM crypto component
 * from PAMSERVUTILLib. Encrypt and Decrypt each create a new component instance per call and
 * release it in a finally block, so no COM object outlives the call even when it throws. A
 * provider value outside the enum's cases makes either method return null.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using PAMSERVUTILLib;

namespace Nornenia.Utils
{
    public class Crypter
    {
        static Type norneniaCryptoType;

        public enum CryptoProvider
        {
            NorneniaServUtil
        }
        
        public Crypter()
        {
        }

        /// <summary>
        /// Resolves the COM type by CLSID on first use and caches it in a static field, then
        /// creates a new instance per call; any failure, including an unregistered class, is
        /// rethrown wrapped with a fixed message.
        /// </summary>
        private static object GetNorneniaCrypto()
        {
            try
            {
                if (norneniaCryptoType == null)
                {
                    norneniaCryptoType = Type.GetTypeFromCLSID(new Guid("A83912C3-A825-428C-8099-25D5EF7FFCE9"), throwOnError: true);
                }

                return Activator.CreateInstance(norneniaCryptoType);
            }
            catch (Exception inner)
            {
                throw new Exception("Nie można utworzyć modułu szyfrującego.", inner);
            }
        }

        public static object Encrypt(CryptoProvider p, string s)
        {
            switch (p)
            {
                case CryptoProvider.NorneniaServUtil:
                    {
                        INorneniaCrypto norneniaCrypto = new NorneniaCryptoClass();
                        try
                        {
                            // The result is whatever object the component returns, and Decrypt
                            // expects that same object back.
                            return norneniaCrypto.get_EncryptString(s);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(norneniaCrypto);
                        }
                    }
                default:
                    return null;
            }
        }

        public static string Decrypt(CryptoProvider p, object o)
        {
            switch (p)
            {
                case CryptoProvider.NorneniaServUtil:
                    {
                        INorneniaCrypto norneniaCrypto = new NorneniaCryptoClass();
                        try
                        {
                            return norneniaCrypto.get_DecryptString(o);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(norneniaCrypto);
                        }
                    }
                default:
                    return null;
            }
        }
    }
}
