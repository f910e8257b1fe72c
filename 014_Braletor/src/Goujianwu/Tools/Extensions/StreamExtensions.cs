using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Braletor.Goujianwu.Tools.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the rest of the stream as UTF-8 text and closes the stream.
        /// </summary>
        public static string AsString(this Stream stream)
        {
            using (var reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Lower-case hex MD5 of the whole stream. A seekable stream is rewound first and is left
        /// at its end.
        /// </summary>
        public static string Md5(this Stream stream)
        {
            if (stream.CanSeek)
            {
                stream.Position = 0;
            }
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Copies block by block and reports the total of bytes copied so far after each block.
        /// </summary>
        public static void CopyTo(this Stream source, Stream target, int bufferSize, Action<long> progress)
        {
            var buffer = new byte[bufferSize];
            long copied = 0;
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                copied += read;
                progress?.Invoke(copied);
            }
        }
    }
}
