using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Engine.Update;

namespace Engine.Utils.Compression
{
    /// <summary>
    /// Пакет прошивок (zip-архив): открытие, сравнение с описанием обновления на сервере и загрузка обновления.
    /// </summary>
    public static class FirmwareCreator
    {
        /// <summary>Открыть пакет прошивок; false, если файла нет или он не архив.</summary>
        public static bool Load(string path, out ZipStorer zip, out Stream stream)
        {
            // Both out values are null on every false return, so callers can test either one.
            zip = null;
            stream = null;
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return false;
            try
            {
                // FileShare.ReadWrite lets the package be opened while another process still has
                // it open for writing.
                stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                zip = ZipStorer.Open(stream, FileAccess.Read);
                return true;
            }
            catch (InvalidDataException)
            {
                // Only a file that is not a readable archive is handled here. The stream is closed
                // so the file is not left locked. On true the caller owns both stream and zip.
                stream.Close();
                stream = null;
                return false;
            }
        }

        /// <summary>
        /// Есть ли на сервере обновление пакета: составная часть, которой в пакете нет,
        /// или которая новее или другого размера, чем в пакете. description - список таких частей.
        /// </summary>
        public static bool CheckUpdate(ZipStorer zip, ref Downloader downloader, out string description)
        {
            description = string.Empty;
            // If the server description can't be read, the result is "no update" and description
            // stays empty.
            if (!downloader.GetInfo())
                return false;
            // Keys are bare file names, compared case-insensitively. Two entries with the same
            // name in different folders make ToDictionary throw ArgumentException.
            Dictionary<string, ZipStorer.ZipFileEntry> local = zip.ReadCentralDir()
                .ToDictionary(entry => Path.GetFileName(entry.FilenameInZip), StringComparer.OrdinalIgnoreCase);
            var changed = new StringBuilder();
            foreach (KeyValuePair<string, SubProductsDescription> sub in downloader.SubProducts)
            {
                ZipStorer.ZipFileEntry entry;
                // A default Date means the server gave no date, so only presence and size count.
                // Example: equal sizes but a server date later than ModifyTime still lists the
                // part.
                bool newer = !local.TryGetValue(sub.Key, out entry)
                             || entry.FileSize != sub.Value.Size
                             || (sub.Value.Date != default(DateTime) && sub.Value.Date > entry.ModifyTime);
                if (newer)
                    changed.AppendLine(sub.Key);
            }
            // One part name per line, with the trailing line break removed.
            description = changed.ToString().TrimEnd();
            return changed.Length > 0;
        }

        /// <summary>Загрузить обновление с сервера и сохранить его в выбранный пользователем файл.</summary>
        public static void DownloadUpdate(Downloader downloader)
        {
            if (!downloader.DownloadFile())
                throw new IOException(Localization.LocString.KeyToString("Error_Get_Updates_Info_From_0"));
        }
    }
}
