using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Braletor.Goujianwu.Tools.Http
{
    /// <summary>
    /// Builds a multipart/form-data body: the form fields in the order added, then the files, each
    /// file as part "file" with its name as the file name. The body is written to a temporary file
    /// that is deleted when the built stream is closed.
    /// </summary>
    public class MultiPartFormDataBuilder : IDisposable
    {
        private readonly List<KeyValuePair<string, string>> _forms = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, Stream>> _files = new List<KeyValuePair<string, Stream>>();
        private Stream _built;

        public string Boundary { get; } = "----------" + Guid.NewGuid().ToString("N");

        public void AddForm(string name, string value)
        {
            _forms.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// The whole stream is sent (a seekable one is rewound first, as it is often hashed before);
        /// it stays owned by the caller.
        /// </summary>
        public void AddFile(string fileName, Stream stream)
        {
            _files.Add(new KeyValuePair<string, Stream>(fileName, stream));
        }

        /// <summary>
        /// Writes the whole body and returns it, positioned at its end.
        /// </summary>
        public Stream Build()
        {
            _built?.Dispose();
            _built = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
            foreach (var form in _forms)
            {
                Write($"--{Boundary}\r\nContent-Disposition: form-data; name=\"{form.Key}\"\r\n\r\n{form.Value}\r\n");
            }
            foreach (var file in _files)
            {
                Write($"--{Boundary}\r\nContent-Disposition: form-data; name=\"file\"; filename=\"{file.Key}\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                if (file.Value.CanSeek)
                {
                    file.Value.Seek(0, SeekOrigin.Begin);
                }
                file.Value.CopyTo(_built);
                Write("\r\n");
            }
            Write($"--{Boundary}--\r\n");
            return _built;
        }

        public void Dispose()
        {
            _built?.Dispose();
            _built = null;
        }

        private void Write(string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            _built.Write(bytes, 0, bytes.Length);
        }
    }
}
