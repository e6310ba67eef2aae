using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Localization
{
    /// <summary>
    /// Reads locales as XML files from Content/Locale under the application base directory.
    /// </summary>
    public class LocalizationFileLoader : ILocalizationLoader
    {
        #region ILocalizationLoader Members
       

        public Dictionary<string, string> GetDictionary(string lang)
        {
            var result = new Dictionary<string, string>();

            var locStringDoc = new XmlDocument();
            // With no resolver, DTDs and external entities in the file are not fetched.
            locStringDoc.XmlResolver = null;
            locStringDoc.Load(lang);
            XmlNodeList elemList = locStringDoc.GetElementsByTagName("LocString");
            foreach (XmlNode node in elemList)
            {
                // LocString elements without a Key attribute are skipped.
                if (node.Attributes == null) continue;
                XmlNode keyAttr = node.Attributes.GetNamedItem("Key");
                if (keyAttr == null) continue;
                // Escapes written as backslash-n or backslash-r in the file become real line
                // breaks.
                string value = node.InnerText.Replace(@"\n", "\n")
                                   .Replace(@"\r\n", Environment.NewLine)
                                   .Replace(@"\r", "\r");
                // A bad key aborts the whole load, and a repeated key throws from Add.
                LocalizeStringFactory.CheckKeyFormat(keyAttr.InnerText);
                result.Add(keyAttr.InnerText, value);
            }
            return result;
        }

        public Dictionary<string, string> GetLocaleList()
        {
            var dict = new Dictionary<string, string>();
            string locDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Locale");
            if (!Directory.Exists(locDir))
            {
                throw new LocDirAbsent();
            }
            string[] locFiles = Directory.GetFiles(locDir);

            foreach (string file in locFiles)
            {
                // The locale name is the file name without its extension. Two files that differ
                // only in extension make Add throw.
                string fileName = Path.GetFileNameWithoutExtension(file);
                if (!String.IsNullOrEmpty(fileName))
                    dict.Add(fileName, file);
            }
            return dict;
        }

        public Dictionary<string, int> GetKeys(Dictionary<string, string> localeDic)
        {
            int nextId = 0;
            // Ids follow the dictionary's enumeration order, so three keys get 0, 1 and 2.
            return localeDic.ToDictionary(pair => pair.Key, pair => nextId++);
        }

        #endregion
    }

    /// <summary>
    /// Singleton that holds the default locale dictionary, an optional current dictionary layered
    /// over it, and numeric ids for the default keys.
    /// </summary>
    public class LocalizeStringFactory
    {
        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public class LocalizationChangedArgs : EventArgs
        {
            /// <summary>
            /// <inheritdoc/>
            /// </summary>
            /// <param name="oldlocalization"> <inheritdoc/></param>
            /// <param name="newLocalization"> <inheritdoc/></param>
            public LocalizationChangedArgs(string oldlocalization, string newLocalization)
            {
                this.oldlocalization = oldlocalization;
                this.newLocalization = newLocalization;
            }
            /// <summary>
            /// <inheritdoc/>
            /// </summary>
            public string Oldlocalization { get { return this.oldlocalization; } }
            /// <summary>
            /// <inheritdoc/>
            /// </summary>
            public string NewLocalization { get { return this.newLocalization; } }

            private readonly string oldlocalization;
            private readonly string newLocalization;
        }

        private string mCurrentLocale;
        private ILocalizationLoader mLocalizationLoader;
        private string m_defaultLocale;
        /// <summary>
        /// While this is true, only the default dictionary is consulted.
        /// </summary>
        private bool mDefaultUsed = true;
        private Dictionary<string, string> mTempLocDictionary = new Dictionary<string, string>();
        private Dictionary<string, string> mCurrLocDictionary = new Dictionary<string, string>();
        private Dictionary<string, int> mLocKeyIdDictionary = new Dictionary<string, int>();
        private Dictionary<string, string> mLocalesDic = new Dictionary<string, string>();

        #region singleton

        private static readonly LocalizeStringFactory instance = new LocalizeStringFactory();

        private LocalizeStringFactory()
        {
            mCurrentLocale = string.Empty;
        }

        public static LocalizeStringFactory Instance
        {
            get { return instance; }
        }
        #endregion singleton

        /// <summary>
        /// Null and empty keys also throw. "id12" and "@+RelayID27" pass; "-x" throws.
        /// </summary>
        public static void CheckKeyFormat(string key)
        {
            // ключи строк модуля устройств начинаются с "@+" ("@+RROP-LONID451")
            if (String.IsNullOrEmpty(key) || !(char.IsLetterOrDigit(key[0]) || key.StartsWith("@+")))
                throw new WrongLocStringKeyFormatException(key ?? "null");
        }

        /// <summary>
        /// Получить локализованную строку
        /// </summary>
        /// <param name="key">ID строки</param>
        /// <returns> localized string</returns>
        public string GetElement(string key)
        {
            // The current locale is asked first. Keys it lacks fall back to the default
            // dictionary.
            if (!mDefaultUsed)
            {
                bool contains = mTempLocDictionary.ContainsKey(key);
                if(contains)
                    return mTempLocDictionary[key];
            }

            // A key missing from both dictionaries throws, and LocString.KeyToString turns that
            // into the key itself.
            if (!mCurrLocDictionary.ContainsKey(key))
                throw new MissingElementException(key);

            return mCurrLocDictionary[key];
        }

        public int GetElementID(string key)
        {
            // Ids exist only for keys of the default locale, assigned in ReinitLocalization.
            if (!mLocKeyIdDictionary.ContainsKey(key))
                throw new MissingIDException(key);

            return mLocKeyIdDictionary[key];
        }

        /// <summary>
        /// Инициализировать, или сменить дефолтную локализацию.
        /// </summary>
        /// <param name="defaultLocale"> Имя дефолтной локализации</param>
        /// <param name="locLoader">Непосредственно загрузчик файла. В зависимости от того, загружаются ли данные из обычного файла, зашифрованного, или с сервера, нужно использовать соотв реализацию интерфейса. Можно сделать десериализацию локализации из базы. Или из чего-то еще..... Тут уже смотрите сами, как вам нравится.</param>
        public void ReinitLocalization(string defaultLocale, ILocalizationLoader locLoader)
        {
            try
            {
                mLocalizationLoader = locLoader;
                m_defaultLocale = defaultLocale;
                // All dictionaries are emptied first, so a failed load leaves no strings and
                // GetElement throws for every key.
                mCurrLocDictionary.Clear();
                mTempLocDictionary.Clear();
                mLocKeyIdDictionary.Clear();
                mDefaultUsed = true;

            
                        mLocalesDic = mLocalizationLoader.GetLocaleList();
            
                        if (!mLocalesDic.ContainsKey(defaultLocale))
                        {
                            // The locale list is emptied too, so later SetCurrentLocale calls find
                            // no locale.
                            mLocalesDic.Clear();
                            throw new DefaultLocalizationAbsent();
                        }
                        string defaultLocalizationPath = mLocalesDic[defaultLocale];
                        mCurrLocDictionary = mLocalizationLoader.GetDictionary(defaultLocalizationPath);

                        // mCurrentLocale is set only after the default dictionary has loaded.
                        mCurrentLocale = defaultLocale;

                        mLocKeyIdDictionary = mLocalizationLoader.GetKeys(mCurrLocDictionary);
            }
            catch (Exception ex)
            {
                // Every failure, including DefaultLocalizationAbsent and LocDirAbsent, reaches the
                // caller as the inner exception.
                throw new LocalizationException("Ошибка при инициализации локализации: ",ex);
            }
        }

        /// <summary>
        /// Поменять текущий язык
        /// </summary>
        /// <param name="currentLocale">Каоонический идентификатор локализации: ZH-ccn,NL-nl,EN-en, RU,FR-fr, DE, IT, ES, ES-419</param>
        public void SetCurrentLocale(string currentLocale)
        {
            string oldLocale = mCurrentLocale;
            try
            {
                // For the same locale, nothing reloads and no event is raised.
                if (String.Equals(mCurrentLocale, currentLocale))
                    return;

                // State drops to default-only before loading, so a failed load leaves the default
                // strings and an empty current locale.
                mTempLocDictionary.Clear();
                mDefaultUsed = true;
                mCurrentLocale = string.Empty;

                // An unknown locale falls back to the default, and the event reports the default
                // name. mCurrentLocale stays empty, so repeating the call raises the event again.
                if (!mLocalesDic.ContainsKey(currentLocale))
                {
                    if(LocalizationChanged!=null)
                        LocalizationChanged(this, new LocalizationChangedArgs(oldLocale, m_defaultLocale));
                    return;
                }
                string langDictionaryPath = mLocalesDic[currentLocale];

                mTempLocDictionary = mLocalizationLoader.GetDictionary(langDictionaryPath);
                mDefaultUsed = false;
                mCurrentLocale = currentLocale;
                // Handlers run inside the try, so their exceptions also come out as
                // LocalizationException.
                if(LocalizationChanged!=null)
                    LocalizationChanged(this, new LocalizationChangedArgs(oldLocale, mCurrentLocale));
            }
            catch (Exception ex)
            {
                throw new LocalizationException("Ошибка при установке локализации",ex);
            }
        }

        public event EventHandler<LocalizationChangedArgs> LocalizationChanged;
    }

    /// <summary>
    /// Локализованная строка
    /// </summary>
    public class LocString
    {
        #region Constructors and destructor

        /// <summary>
        /// Initializes a new instance of the LocalizedString class
        /// </summary>
        public LocString(string key)
        {
            m_key = key;
        }

        #endregion Constructors and destructor

        #region Public methods

        #region Operators

        /// <summary>
        /// Unlike KeyToString, this method and the string conversion throw MissingElementException
        /// for an unknown key.
        /// </summary>
        public override string ToString()
        {
            return LocalizeStringFactory.Instance.GetElement(m_key);
        }

        public static implicit operator string(LocString str)
        {
            return LocalizeStringFactory.Instance.GetElement(str.m_key);
        }

        #endregion Operators
        #endregion Public methods

        #region Private members

        private readonly string m_key;
        #endregion Private members

        /// <summary>
        /// Получить локализованную строку
        /// </summary>
        /// <param name="key">ID строки</param>
        /// <returns> localized string</returns>
        public static string KeyToString(string key)
        {
            // Only MissingElementException is caught. Other errors, such as a null key, propagate.
            try
            {
                return LocalizeStringFactory.Instance.GetElement(key);
            }
            catch (MissingElementException)
            {
                return key;
            }
        }

        /// <summary>
        /// Получить локализованную строку по числовому идентификатору (ключ "id" + номер)
        /// </summary>
        public static string KeyToString(int id)
        {
            // For example, 12 gives the key "id12".
            return KeyToString("id" + id);
        }

        /// <summary>Постоянные подписи диалогов.</summary>
        public static class ALVIVO
        {
            public static class Dialogs
            {
                public const string LBL_PATH = "Путь: ";
            }
        }

        public static int KeyToID(string key)
        {
            // Throws MissingIDException for keys absent from the default locale.
            return LocalizeStringFactory.Instance.GetElementID(key);
        }

        /// <summary>Формат имени узла: ключ типа и номер (как TextDecorator для узла без имени).</summary>
        public const string NodeNameFormat = "{0:d2}-{1}";

        /// <summary>Шлейф датчика: {0} ключ датчика, {1} его адрес, {2} ключ шлейфа.</summary>
        public static string SensorTrail
        {
            // The pattern is its own key, so without a translation it is returned unchanged and
            // still formats. VertNumbersStreeletsTemp uses the same key, so one translation
            // changes both.
            get { return KeyToString("{0} {1} {2}"); }
        }

        /// <summary>Раздел Стрельца в группе: {0} номер в группе, {1}/{2} адрес и ключ устройства, {3}/{4} ключ и адрес датчика, {5}/{6} ключ и адрес раздела.</summary>
        public static string StreletsOnRailway
        {
            get { return KeyToString("{0}: {2} {1}, {3} {4}, {5} {6}"); }
        }

        /// <summary>Раздел устройства в группе: {0} номер в группе, {1}/{2} адрес и ключ устройства, {3}/{4} ключ и номер раздела.</summary>
        public static string Bshes8OnRailway
        {
            get { return KeyToString("{0}: {2} {1}, {3} {4}"); }
        }

        /// <summary>Номер раздела в группе: {0}.</summary>
        public static string RelativeToGroup
        {
            get { return KeyToString("{0}."); }
        }

        /// <summary>Вертикальный номер шлейфа Стрельца: {0} "Стрелец", {1} "вертикальный номер", {2} адрес.</summary>
        public static string VertNumbersStreeletsTemp
        {
            // Shares its key with SensorTrail.
            get { return KeyToString("{0} {1} {2}"); }
        }
    }

    /// <summary>
    /// Интерфейс загрузчика файла локализации
    /// </summary>
    public interface ILocalizationLoader
    {
        /// <summary>
        /// Загрузка файла локализации
        /// </summary>
        /// <param name="lang">Путь к файлу локализации</param>
        /// <returns>Словарь ID к локализованной строке</returns>
        Dictionary<string, string> GetDictionary(string lang);
        /// <summary>
        /// Загрузка списка локализаций ID - Файл локализации
        /// </summary>
        /// <returns>Словарь локализаций</returns>
        Dictionary<string, string> GetLocaleList();
        /// <summary>
        /// Загрузка списка ID и кол-ва использований в файле на диске.
        /// </summary>
        /// <param name="localeDic">Словарь ID к локализованной строке</param>
        /// <returns>Словарь ID к кол-вом использований</returns>
        Dictionary<string, int> GetKeys(Dictionary<string, string> localeDic);
        
    }
}
