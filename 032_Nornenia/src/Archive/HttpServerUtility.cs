using System;

namespace Nornenia.Archive
{
#if !NETFRAMEWORK
    /// <summary>URL-token Base64 as System.Web.HttpServerUtility writes it (.NET Framework only), for FileID strings.</summary>
    internal static class HttpServerUtility
    {
        public static string UrlTokenEncode(byte[] input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (input.Length < 1) return string.Empty;
            string b64 = Convert.ToBase64String(input);
            int end = b64.Length;
            while (end > 0 && b64[end - 1] == '=') end--;
            var chars = b64.Substring(0, end).Replace('+', '-').Replace('/', '_');
            return chars + (b64.Length - end).ToString();
        }

        public static byte[] UrlTokenDecode(string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (input.Length < 1) return new byte[0];
            int pad = input[input.Length - 1] - '0';
            if (pad < 0 || pad > 10) return null;
            string b64 = input.Substring(0, input.Length - 1).Replace('-', '+').Replace('_', '/') + new string('=', pad);
            return Convert.FromBase64String(b64);
        }
    }
#endif
}
