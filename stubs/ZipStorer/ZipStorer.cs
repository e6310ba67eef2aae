// Stand-in for ZipStorer (the single-class zip reader, kept by Telvanor in Engine.Utils.Compression),
// written for Telvanor from its callers: opens a zip from a file or a stream, lists its central
// directory and extracts entries to a file or a stream. The work is done by System.IO.Compression.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Engine.Utils.Compression
{
    public class ZipStorer : IDisposable
    {
        /// <summary>How an entry is stored.</summary>
        public enum Compression : ushort
        {
            Store = 0,
            Deflate = 8
        }

        /// <summary>One entry of the central directory.</summary>
        public struct ZipFileEntry
        {
            public Compression Method;
            public string FilenameInZip;
            public uint FileSize;
            public uint CompressedSize;
            public uint Crc32;
            public DateTime ModifyTime;
            public string Comment;

            public override string ToString()
            {
                return FilenameInZip;
            }
        }

        private ZipArchive archive;
        private Stream zipFileStream;
        private bool leaveOpen;

        private ZipStorer()
        {
        }

        /// <summary>Opens the zip file at <paramref name="filename"/>.</summary>
        public static ZipStorer Open(string filename, FileAccess access)
        {
            FileMode mode = access == FileAccess.Read ? FileMode.Open : FileMode.OpenOrCreate;
            FileShare share = access == FileAccess.Read ? FileShare.Read : FileShare.None;
            Stream stream = new FileStream(filename, mode, access == FileAccess.Read ? FileAccess.Read : FileAccess.ReadWrite, share);
            try
            {
                ZipStorer zip = Open(stream, access);
                zip.leaveOpen = false;
                return zip;
            }
            catch
            {
                stream.Dispose();
                throw;
            }
        }

        /// <summary>Opens a zip held in <paramref name="stream"/>; the stream stays open after Close.</summary>
        public static ZipStorer Open(Stream stream, FileAccess access)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));
            if (!stream.CanSeek && access != FileAccess.Read)
                throw new InvalidOperationException("Stream cannot seek");
            ZipArchiveMode mode = access == FileAccess.Read ? ZipArchiveMode.Read : ZipArchiveMode.Update;
            var zip = new ZipStorer
            {
                zipFileStream = stream,
                leaveOpen = true
            };
            try
            {
                zip.archive = new ZipArchive(stream, mode, true);
            }
            catch (InvalidDataException e)
            {
                throw new InvalidDataException("File is not a valid zip", e);
            }
            return zip;
        }

        /// <summary>The entries of the zip, in central directory order (folders left out).</summary>
        public List<ZipFileEntry> ReadCentralDir()
        {
            CheckOpen();
            var result = new List<ZipFileEntry>();
            foreach (ZipArchiveEntry entry in archive.Entries)
            {
                if (entry.FullName.EndsWith("/")) continue;
                var item = new ZipFileEntry
                {
                    FilenameInZip = entry.FullName,
                    ModifyTime = entry.LastWriteTime.DateTime,
                    Comment = string.Empty
                };
                try
                {
                    item.FileSize = (uint)entry.Length;
                    item.CompressedSize = (uint)entry.CompressedLength;
                    item.Method = entry.CompressedLength == entry.Length ? Compression.Store : Compression.Deflate;
                }
                catch (InvalidOperationException)
                {
                    // sizes of an entry being rewritten are not known yet
                }
                result.Add(item);
            }
            return result;
        }

        /// <summary>Extracts <paramref name="entry"/> to the file <paramref name="filename"/>, making its folder.</summary>
        public bool ExtractFile(ZipFileEntry entry, string filename)
        {
            string folder = Path.GetDirectoryName(filename);
            if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                Directory.CreateDirectory(folder);
            if (Directory.Exists(filename)) return true;
            bool ok;
            using (var output = new FileStream(filename, FileMode.Create, FileAccess.Write))
                ok = ExtractFile(entry, output);
            File.SetLastWriteTime(filename, entry.ModifyTime);
            return ok;
        }

        /// <summary>Writes the content of <paramref name="entry"/> to <paramref name="stream"/> at its position.</summary>
        public bool ExtractFile(ZipFileEntry entry, Stream stream)
        {
            CheckOpen();
            if (stream == null || !stream.CanWrite) throw new InvalidOperationException("Stream cannot be written");
            ZipArchiveEntry found = archive.GetEntry(entry.FilenameInZip);
            if (found == null) return false;
            using (Stream input = found.Open())
                input.CopyTo(stream);
            return true;
        }

        /// <summary>Closes the zip (and the file that Open(string, ...) opened).</summary>
        public void Close()
        {
            if (archive != null)
            {
                archive.Dispose();
                archive = null;
            }
            if (zipFileStream != null)
            {
                if (!leaveOpen) zipFileStream.Dispose();
                zipFileStream = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        private void CheckOpen()
        {
            if (archive == null) throw new ObjectDisposedException(nameof(ZipStorer));
        }
    }
}
