/*
 * Converts objects to and from JSON text with DataContractJsonSerializer, caching one serializer
 * per type in a process-wide singleton. Deserializing encodes the text as UTF-8 bytes for the
 * serializer. Serializing writes the object to a memory stream and decodes it back to characters,
 * in chunks, into the caller's writer. Blank input deserializes to null and a null object writes
 * nothing, so Serialize(null) returns an empty string.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Braletor.Goujianwu.Tools.Text
{
    public class JsonHelper
    {
        public static JsonHelper Helper { get; } = new JsonHelper();

        private IDictionary<System.Type, DataContractJsonSerializer> Serializers { get; } =
            new ConcurrentDictionary<System.Type, DataContractJsonSerializer>();

        private JsonHelper()
        {
        }

        public T Deserialize<T>(TextReader reader) where T : class
        {
            // ReadToEnd takes everything from the reader's current position onward and leaves the
            // reader at its end.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadToEnd())))
            {
                var serializer = GetSerializer(typeof(T));
                return (T) serializer.ReadObject(stream);
            }
        }

        public T Deserialize<T>(string jsonString) where T : class
        {
            if (string.IsNullOrWhiteSpace(jsonString))
            {
                // default(T) is null here because T is constrained to a class.
                return default(T);
            }

            return Deserialize<T>(new StringReader(jsonString));
        }

        public T DeserializeFromFile<T>(string filePath) where T : class
        {
            var json = File.ReadAllText(filePath);
            return Deserialize<T>(json);
        }

        public string Serialize(object obj)
        {
            using (var writer = new StringWriter())
            {
                Serialize(obj, writer);
                return writer.ToString();
            }
        }

        public void Serialize(object obj, TextWriter writer)
        {
            if (obj == null)
            {
                return;
            }

            using (var stream = new System.IO.MemoryStream())
            {
                GetSerializer(obj.GetType()).WriteObject(stream, obj);
                stream.Position = 0;
                // One decoder spans all chunks, so a multi-byte UTF-8 character split across a
                // 1024-byte boundary is carried over instead of being garbled.
                var decoder = Encoding.UTF8.GetDecoder();
                while (true)
                {
                    // Each pass reads at most 1024 bytes; a 2500-byte stream is read as 1024, 1024
                    // and 452, and the next pass reads zero bytes and ends the loop.
                    var size = stream.Length - stream.Position;
                    if (size > 1024)
                    {
                        size = 1024;
                    }
                    var bytes = new byte[size];
                    if (stream.Read(bytes, 0, (int)size) <= 0)
                    {
                        break;
                    }
                    var chars = new char[decoder.GetCharCount(bytes, 0, bytes.Length)];
                    decoder.GetChars(bytes, 0, bytes.Length, chars, 0);
                    writer.Write(chars);
                }
            }
        }

        public void Serialize(object obj, string filePath)
        {
            // File.CreateText creates or truncates the file and writes UTF-8.
            var writer = File.CreateText(filePath);
            Serialize(obj, writer);
            writer.Flush();
            writer.Close();
        }

        private DataContractJsonSerializer GetSerializer(System.Type t)
        {
            // The lock makes the check and the add a single step, so two threads cannot both add
            // the same type.
            lock (Serializers)
            {
                if (!Serializers.ContainsKey(t))
                {
                    Serializers.Add(t, new DataContractJsonSerializer(t));
                }

                return Serializers[t];
            }
        }
    }
}
