/*
 * Hashes a whole stream from its start, so the stream must be seekable and its length must fit in
 * a byte array.
 */
using System.IO;

namespace Braletor.Goujianwu.Revit.Addin.Extensions
{
    public static class StreamExtensions
    {
        public static string Md5(this Stream stream)
        {
            stream.Position = 0;
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer.Md5();
        }
    }
}
