/*
 * Keeps a table of the newest firmware version for each device type and subtype, read from a zip
 * archive of hex images, and answers whether a given version is older. UpdatePath chooses where
 * the archive is, recreates a FileSystemWatcher on its folder and loads the archive at once. After
 * that, watcher events reload the archive or reset the table. Loading hashes the file with MD5 and
 * parses it again only when the hash differs, then clears the table and fills it from each entry
 * whose name contains ".hex". The cached hash and the table are the state shared by the watcher
 * handlers and UpdateAvailable, which returns false until a load has set the hash.
 */
using System;
using System.Collections.Generic;

using System.IO;

using System.Security.Cryptography;
using Engine.Utils.Compression;
using Telvanor.Configuration;
using System.Globalization;

namespace Engine.Update
{
    public class FirmwareUpdater : IFirmwareUpdater
    {
        #region Fields

        private FileSystemWatcher watcher;
        /// <summary>
        /// Dash-separated hex MD5 of the last loaded archive; null or empty means no table is
        /// loaded.
        /// </summary>
        private string firmsMD5Code;
        /// <summary>
        /// Maps device type to a map of subtype to version; only the first version found for a pair
        /// is kept.
        /// </summary>
        private readonly Dictionary<int, Dictionary<int, int>> COFFCharacteristics = new Dictionary<int, Dictionary<int, int>>();

        private string firmsFileName = "FIRMS.015";
        /// <summary>
        /// Used whenever the configured path is empty or does not name an existing file.
        /// </summary>
        private static readonly string defaultFirmsPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "IDEAS Files", "Telvanor IDEAS", "firmware");
        private string firmsPath = defaultFirmsPath;
        #endregion

        #region C-tor

        /// <summary>
        /// Конструктор.
        /// </summary>
        public FirmwareUpdater()
        {
            // Runs the first load, so a new instance already answers UpdateAvailable if the
            // archive exists.
            UpdatePath();
        }
        #endregion

        #region IFirmwareUpdater members

        /// <summary>
        /// Проверяет есть ли новые прошивки.
        /// </summary>
        /// <param name="current">Текущая прошивка.</param>
        /// <param name="type">Тип.</param>
        /// <param name="subtype">Вложенный тип.</param>
        /// <param name="newVersion">Новая прошивка.</param>
        /// <returns>true если новая прошивка есть.</returns>
        public bool UpdateAvailable(int current, int type, int subtype, out int newVersion)
        {
            // Stays -1 when the type or subtype is unknown; when the pair is found it is set even
            // if the result is false.
            newVersion = -1;
            if (string.IsNullOrEmpty(this.firmsMD5Code)) return false;
            if (!COFFCharacteristics.ContainsKey(type)) return false;
            if (!COFFCharacteristics[type].ContainsKey(subtype)) return false;

            newVersion = COFFCharacteristics[type][subtype];
            // A stored 0xff never counts as an update; otherwise current 3 with stored 5 gives
            // true and newVersion 5, while current 5 gives false.
            return newVersion != 0xff && current < newVersion;
        }

        /// <summary>
        /// Получает имя файла прошивок.
        /// </summary>
        /// <returns>Имя файла прошивок.</returns>
        public string GetFirmwareFileName()
        {
            return Path.Combine(firmsPath, firmsFileName);
        }
        #endregion

        #region Private methods

        public void UpdatePath()
        {
            // The old watcher is stopped and disposed before it is replaced, so at most one
            // watcher raises events into this instance.
            if (this.watcher != null)
            {
                this.watcher.EnableRaisingEvents = false;
                this.watcher.Dispose();
                this.watcher = null;
            }

            this.watcher = new FileSystemWatcher();
            // The filter admits any FIRMS.* file, but each handler acts only on an exact,
            // case-sensitive match with firmsFileName.
            this.watcher.Filter = "FIRMS.*";
            this.watcher.Created += new FileSystemEventHandler(OnCreated);
            this.watcher.Changed += new FileSystemEventHandler(OnChanged);
            this.watcher.Deleted += new FileSystemEventHandler(OnDeleted);

            // The parameter is taken as a full file path and used only when that file exists; its
            // folder and name then replace both fields, so a custom file name is watched too.
            string dir = Configuration.Instance.GetParameter("firwares");
            if (!string.IsNullOrEmpty(dir) && File.Exists(dir))
            {
                this.firmsPath = Path.GetDirectoryName(dir);
                this.firmsFileName = Path.GetFileName(dir);
            }
            else
            {
                this.firmsPath = defaultFirmsPath;
                this.firmsFileName = "FIRMS.015";
            }

            // The folder is created so the watcher has a path to observe before any archive
            // arrives.
            if (!Directory.Exists(this.firmsPath)) Directory.CreateDirectory(this.firmsPath);

            // A failure to start watching is ignored, and the initial load below still runs.
            try
            {
                this.watcher.Path = this.firmsPath;
                this.watcher.EnableRaisingEvents = true;
            }
            catch (Exception)
            {
            }
            try
            {
                // Errors from reading or parsing the archive are swallowed, leaving whatever the
                // load had set before it failed.
                OnChanged();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обработчик создания файла прошивок.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void OnCreated(object o, FileSystemEventArgs e)
        {
            if (e.Name == this.firmsFileName)
            {
                try
                {
                    OnChanged();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Обработчик изменения файла прошивок.
        /// </summary>
        /// <param name="o"></param>
        /// <param name="e"></param>
        private void OnChanged(object o, FileSystemEventArgs e)
        {
            if (e.Name == this.firmsFileName)
            {
                try
                {
                    OnChanged();
                }
                catch
                {
                }
            }
        }

        private void OnDeleted(object o, FileSystemEventArgs e)
        {
            if (e.Name == this.firmsFileName)
            {
                try
                {
                    // Dropping the hash makes UpdateAvailable return false and forces the next
                    // load to parse again, even if the same file comes back.
                    this.firmsMD5Code = string.Empty;
                    this.COFFCharacteristics.Clear();
                    // Rebuilding resolves the path again, so a deleted configured file falls back
                    // to the default location.
                    UpdatePath();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Обработчик изменения файла прошивок.
        /// </summary>
        private void OnChanged()
        {
            // Returns without changing any state when the file is absent.
            string path = Path.Combine(this.firmsPath, this.firmsFileName);
            if (!File.Exists(path)) return;

            byte[] md5;
            string str;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                MD5 md5Provider = new MD5CryptoServiceProvider();
                md5 = md5Provider.ComputeHash(fs);
                str = BitConverter.ToString(md5);
                // An unchanged hash skips parsing, so repeated Changed events for one write do not
                // rebuild the table.
                if (this.firmsMD5Code == str)
                {
                    return;
                }

                this.firmsMD5Code = str;
                // The table is cleared only after a new hash is seen, so versions from the
                // previous archive are not kept.
                this.COFFCharacteristics.Clear();
            }

            Stream fileStream;
            ZipStorer zipStorer;
            FirmwareCreator.Load(path, out zipStorer, out fileStream);
            {
                List<ZipStorer.ZipFileEntry> entrys = zipStorer.ReadCentralDir();

                foreach (ZipStorer.ZipFileEntry entry in entrys)
                {
                    // Matching uses the lower-cased name containing ".hex" anywhere in it, but the
                    // original name is passed on for the receiver check.
                    string entryName = entry.FilenameInZip.ToLower();
                    if (entryName.IndexOf(".hex") != -1)
                    {
                        Stream inStream = new MemoryStream();
                        zipStorer.ExtractFile(entry, inStream);
                        this.LoadFirmwareHex(entry.FilenameInZip, inStream);
                        inStream.Close();
                    }
                }

                zipStorer.Close();
            }
        }

        /// <summary>
        /// Загружает прошивку.
        /// </summary>
        /// <param name="entryFileName">Имя прошивки.</param>
        /// <param name="inStream">Данные.</param>
        private void LoadFirmwareHex(string entryFileName, Stream inStream)
        {
            int type = -1;
            int subtype = -1;
            int productVersion = 0x00;
            int typeAddr = 0x0804;
            int versionAddr = 0x0806;
            #region Patch var.

            // Only the exact, case-sensitive name FirmsReceiver.hex reads type and version from
            // 0x0404 and 0x0406 instead of 0x0804 and 0x0806.
            if (entryFileName == "FirmsReceiver.hex")
            {
                typeAddr = 0x0404;
                versionAddr = 0x0406;
            }

            #endregion
            // ExtractFile leaves the stream at its end; without rewinding, the reader would see no
            // lines.
            inStream.Position = 0;

            using (StreamReader reader = new StreamReader(inStream))
            {
                string dataLine;

                do
                {
                    dataLine = reader.ReadLine();

                    if (!string.IsNullOrEmpty(dataLine))
                    {
                        // A line that does not start with ':' ends parsing of this entry and keeps
                        // what was already added.
                        if (dataLine[0] != ':') return;

                        // Record layout by character position: 1-2 byte count, 3-6 load address,
                        // 7-8 record type, then two hex digits per data byte starting at 9.
                        int length = Byte.Parse(dataLine.Substring(1, 2), NumberStyles.HexNumber);
                        int address = Int32.Parse(dataLine.Substring(3, 4), NumberStyles.HexNumber);
                        int eof = Int32.Parse(dataLine.Substring(7, 2), NumberStyles.HexNumber);
                        // A record of type 0x80 carries the type byte and the version in its first
                        // two data bytes, and it ends the scan of this entry.
                        if (eof == 0x80)
                        {
                            byte[] data = new byte[length];
                            for (int i = 0; i < length; i++)
                            {
                                data[i] = Byte.Parse(dataLine.Substring(9 + (i * 2), 2), NumberStyles.HexNumber);
                            }
                            // The low five bits give the type and the top three the subtype, so
                            // 0x37 gives type 0x17 and subtype 1.
                            type = data[0] & 0x1F;
                            subtype = (data[0] >> 5) & 0x07;
                            productVersion = data[0x01];
                            AddCharacteristics(type, subtype, productVersion);
                            break;
                        }

                        // The record must cover both addresses: address 0x0800 with 16 bytes spans
                        // to 0x080F, so the type comes from data[4] and the version from data[6].
                        if ((address <= typeAddr) && (versionAddr < (address + length)))
                        {
                            byte[] data = new byte[length];
                            for (int i = 0; i < length; i++)
                            {
                                data[i] = Byte.Parse(dataLine.Substring(9 + (i * 2), 2),
                                                     NumberStyles.HexNumber);
                            }

                            type = data[typeAddr - address] & 0x1F;
                            subtype = (data[typeAddr - address] >> 5) & 0x07;
                            productVersion = data[versionAddr - address];
                            AddCharacteristics(type, subtype, productVersion);
                        }
                    }
                } while (dataLine != null);
            }
        }

        /// <summary>
        /// Only the first value for a type and subtype is stored; later duplicates are ignored.
        /// </summary>
        private void AddCharacteristics(int type, int subtype, int value)
        {
            if (!COFFCharacteristics.ContainsKey(type)) COFFCharacteristics.Add(type, new Dictionary<int, int>());

            if (!COFFCharacteristics[type].ContainsKey(subtype))
            {
                COFFCharacteristics[type].Add(subtype, value);

                // For type 0x17 subtype 0, the same version is also stored under subtype 1.
                if (type == 0x17 && subtype == 0)
                {
                    COFFCharacteristics[type].Add(1, value);
                }
            }
        }
        #endregion
    }
}
