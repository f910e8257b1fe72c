/*
 * Reversibly scrambles a file in place and restores it into a separate file. Mix complements the
 * first L bytes, where L is the byte length of the marker, then appends the marker. UnMix copies
 * everything before that trailing marker and complements the same leading bytes again.
 * Complementing twice restores a byte, so the pair round-trips, and the marker is how both methods
 * tell a mixed file from a plain one. Errors are logged and reported as false.
 */
namespace Braletor.Goujianwu.Services.Services {
    using System;
    using System.IO;
    using System.Text;

    using Braletor.Goujianwu.Tools.Extensions;
    using Braletor.Goujianwu.Tools.Logger;
    using Braletor.Goujianwu.Core.Interfaces;

    internal class ContentFileMixService : LogObject, IContentFileMixService {
        private string Mixture { get; } = "{EC202169-31E9-4AE2-9FB6-7A5135E4CC98}".ToBase64();

        private byte[] _mixtureBytes;
        private byte[] MixtureBytes {
            get {
                // Encoded once on first use and then reused; concurrent first calls may each
                // encode, producing equal arrays.
                return this._mixtureBytes ?? (this._mixtureBytes = this.MixtureEncoding.GetBytes(this.Mixture));
            }
        }

        private Encoding MixtureEncoding {
            get {
                return Encoding.UTF8;
            }
        }

        public bool Mix(string mixedFilePath) {
            try {
                if (!File.Exists(mixedFilePath)) {
                    return false;
                }

                var mixedString = string.Empty;
                using (FileStream fs = File.Open(mixedFilePath, FileMode.Open, FileAccess.ReadWrite)) {
                    var buffer = new byte[this.MixtureBytes.Length];
                    // Files shorter than the marker cannot carry it, so the tail check is skipped
                    // and the file counts as unmixed.
                    if (fs.Length >= this.MixtureBytes.Length) {
                        fs.Seek(-this.MixtureBytes.Length, SeekOrigin.End);
                        fs.Read(buffer, 0, buffer.Length);
                        mixedString = this.MixtureEncoding.GetString(buffer);
                    }

                    // The file already ends with the marker, and mixing again would flip its
                    // leading bytes back, so it is left untouched.
                    if (mixedString == this.Mixture) {
                        return true;
                    }

                    // For a file shorter than L, only the bytes it has are flipped.
                    this.NegateBegin(fs, this.MixtureBytes.Length);

                    // NegateBegin leaves the position just after the flipped bytes, so without
                    // this seek the marker would overwrite content.
                    fs.Seek(0, SeekOrigin.End);
                    fs.Write(this.MixtureBytes, 0, this.MixtureBytes.Length);

                    return true;
                }
            } catch (Exception ex) {
                Error(ex);
                return false;
            }
        }

        public bool UnMix(string mixedFilePath, string unmixedFilePath) {
            try {
                if (!File.Exists(mixedFilePath)) {
                    return false;
                }

                var dirpath = Path.GetDirectoryName(unmixedFilePath);
                if (dirpath == null) {
                    return false;
                }

                if (!Directory.Exists(dirpath)) {
                    Directory.CreateDirectory(dirpath);
                }

                if (File.Exists(unmixedFilePath)) {
                    File.Delete(unmixedFilePath);
                }

                var mixedString = string.Empty;
                using (FileStream fsRead = File.OpenRead(mixedFilePath)) {
                    var buffer = new byte[this.MixtureBytes.Length];
                    if (fsRead.Length >= this.MixtureBytes.Length) {
                        fsRead.Seek(-this.MixtureBytes.Length, SeekOrigin.End);
                        fsRead.Read(buffer, 0, buffer.Length);
                        mixedString = this.MixtureEncoding.GetString(buffer);
                    }

                    var mixedFileDetected = mixedString == this.Mixture;
                    // For a mixed file the copy stops L bytes early, dropping the marker; an
                    // unmarked file is copied whole and never flipped.
                    var readLength = mixedFileDetected ? fsRead.Length - this.MixtureBytes.Length : fsRead.Length;

                    fsRead.Seek(0, SeekOrigin.Begin);
                    using (FileStream fsCreate = File.Open(unmixedFilePath, FileMode.Create, FileAccess.ReadWrite)) {
                        buffer = new byte[1024];
                        int r;
                        var totalLength = 0;
                        // Each read asks for the smaller of 1024 and the bytes still owed. With
                        // readLength 2500 the reads request 1024, 1024, then 452, and the loop
                        // ends at 0.
                        var readBufferLength = totalLength + buffer.Length > readLength ? (int)(readLength - totalLength) : buffer.Length;
                        while (readBufferLength > 0 && (r = fsRead.Read(buffer, 0, readBufferLength)) > 0) {
                            fsCreate.Write(buffer, 0, r);
                            totalLength += r;
                            readBufferLength = totalLength + buffer.Length > readLength ? (int)(readLength - totalLength) : buffer.Length;
                        }

                        if (mixedFileDetected) {
                            // Undoes Mix on the copy only; the source file stays mixed.
                            this.NegateBegin(fsCreate, this.MixtureBytes.Length);
                        }

                        return true;
                    }
                }
            } catch (Exception ex) {
                Error(ex);
                return false;
            }
        }

        /// <summary>
        /// 对单文件起始部分字节进行取反操作
        /// </summary>
        private void NegateBegin(Stream stream, int length) {
            if (stream == null) {
                return;
            }

            // Only the r bytes actually read are written back, so a file shorter than length does
            // not grow.
            stream.Seek(0, SeekOrigin.Begin);

            var buffer = new byte[length];
            var r = stream.Read(buffer, 0, length);
            for (var i = 0; i < r; i++) {
                // Complement each byte: 0x41 becomes 0xBE, and applying it again gives 0x41.
                buffer[i] = (byte)~buffer[i];
            }

            stream.Seek(0, SeekOrigin.Begin);
            stream.Write(buffer, 0, r);
        }
    }
}
