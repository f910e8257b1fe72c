/*
 * Hashes a byte array with MD5 and joins the hash bytes, each formatted with the "x" specifier,
 * into one string that is used to compare file contents.
 */
using System.Linq;
using System.Security.Cryptography;

namespace Braletor.Goujianwu.Revit.Addin.Extensions
{
    public static class BytesExtensions
    {
        public static string Md5(this byte[] bytes)
        {
            using (var mD5 = new MD5CryptoServiceProvider())
            {
                var hash = mD5.ComputeHash(bytes);
                return hash.Aggregate<byte, string>(null, (current, t) => current + t.ToString("x"));
            }
        }
    }
}
