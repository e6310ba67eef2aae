/*
 * Builds a name-to-icon table once, at construction, from settings/icons.xml under the application
 * base directory, then answers lookups for a name's small and big image keys. Initialize reads the
 * file and also passes the result of Gost.Load for the same settings folder to the resource
 * manager. Any failure there is logged and rethrown, so construction fails. Both lookups return
 * null for an unknown name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace Engine.Utils.IconManager
{
    public class IconManager : IIconManager
    {
        /// <summary>
        /// Maps an icon name to a pair whose Key is the small image key and whose Value is the big
        /// one.
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<string, string>> _iconStore;

        public IconManager()
        {
            _iconStore = new Dictionary<string, KeyValuePair<string, string>>();

            Initialize();
        }

        /// <summary>
        /// Загружает список иконок из потока
        /// </summary>
        private void LoadIconsConfiguration(Stream stream)
        {
            var doc = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // while loading.
            doc.XmlResolver = null;
            doc.Load(stream);

            // Clearing first makes a reload replace the table rather than merge into it.
            _iconStore.Clear();
            var nodes = doc.GetElementsByTagName("icon");
            foreach (XmlNode node in nodes)
            {
                if (node == null)
                    continue;

                try
                {
                    if (node.Attributes == null)
                    {
                        ApplicationManager.Instance.GetLogger().Error("Ошибка разбора файла icons.xml.", new object[0]);
                        continue;
                    }
                    // A missing name attribute throws here and is caught below, so only that icon
                    // is skipped.
                    var name = node.Attributes["name"].Value;
                    var value = string.Empty;
                    var bigValue = string.Empty;

                    // If several value or big_value children exist, the last one wins; missing
                    // ones stay empty.
                    foreach (XmlNode child in node.ChildNodes)
                    {
                        if (child.Name == "value")
                            value = child.InnerText;

                        if (child.Name == "big_value")
                            bigValue = child.InnerText;

                    }

                    // A duplicate name is logged, then Add throws and the catch logs again, so the
                    // first entry is kept.
                    if (_iconStore.ContainsKey(name))
                        ApplicationManager.Instance.GetLogger().Error("В списке иконок уже есть кнопка с таким именем.", new object[0]);

                    _iconStore.Add(name, new KeyValuePair<string, string>(value, bigValue));
                }
                catch (Exception ex)
                {
                    ApplicationManager.Instance.GetLogger().Error("Ошибка при обработке файла icons.xml : {0}.", ex.Message);
                }
            }
        }

        private void Initialize()
        {
            const string commonFileName = "icons.gst";
            var assemblyFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings");
            try
            {
                var commonIconsConfigPath = Path.Combine(assemblyFolder, "icons.xml");

                using (var stream = new FileStream(commonIconsConfigPath, FileMode.Open, FileAccess.Read))
                {
                    LoadIconsConfiguration(stream);
                }

                ApplicationManager.Instance.GetResourceManager().AddIcons(Gost.Load(assemblyFolder));
            }
            catch (Exception)
            {
                ApplicationManager.Instance.GetLogger().Error(string.Format("Отсутствует файл " + commonFileName + " в папке {0}", assemblyFolder), new object[0]);
                throw;
            }
        }

        public string GetImageKey(string deviceKey)
        {
            if (!_iconStore.ContainsKey(deviceKey))
                return null;
            return _iconStore[deviceKey].Key;
        }

        public string GetBigImageKey(string deviceKey)
        {
            if (!_iconStore.ContainsKey(deviceKey))
                return null;
            return _iconStore[deviceKey].Value;
        }
    }
}
