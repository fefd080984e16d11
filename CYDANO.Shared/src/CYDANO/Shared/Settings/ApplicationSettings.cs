/*
 * Persists user preferences as key/value pairs in an XML file and exposes them as typed
 * properties. ApplicationSettings is a process-wide singleton: its properties read through
 * GetValueOrDefault, falling back to built-in defaults when a key is absent, and write through
 * SaveValue followed by Save. AppSettings owns the storage. It loads the file into a
 * SettingsCollection on first access, builds a fresh dictionary from that collection on every
 * ApplicationSettings read, and on Save rebuilds the collection from the latest dictionary before
 * serializing it. A change therefore survives only if Save runs before the dictionary is read
 * again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Configuration;

using System.Xml;
using System.Xml.Serialization;
using CYDANO.Shared.Utilities;


namespace CYDANO.Shared.Settings
{
    public class ApplicationSettings
    {
        private const string CONVERSION_VIDEO_FOLDER_KEY = "conversionFolderSetting";
        /// <summary>
        /// Built from the MyVideos folder, a backslash, the AppName appSettings entry and a
        /// trailing backslash. If AppName is absent, the null concatenates as an empty string,
        /// leaving two backslashes in a row.
        /// </summary>
        private string conversionVideoFolderDefault = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos) + "\\" + ConfigurationManager.AppSettings["AppName"] + "\\";

        private const string CONVERSION_MUSIC_FOLDER_KEY = "conversionMusicFolderSetting";
        private string conversionMusicFolderDefault = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic) + "\\" + ConfigurationManager.AppSettings["AppName"] + "\\";

        private const string COLOR_THEME_KEY = "colorThemeSetting";
        private string colorThemeDefault = "/Themes/Metro/LightBlue/Common.xaml";

        private const string HISTORY_SORTING_KEY = "historySortingSetting";
        private int historySortingDefault = 1;

        private const string SHOW_WELCOME_MESSAGE_KEY = "showWelcomeMessageSetting";
        private bool showWelcomeMessageDefault = true;

        private const string SHOW_SELECTION_MESSAGE_KEY = "showSelectionMessageSetting";
        private bool showSelectionMessageDefault = true;

        private const string SHOW_SELECTION_TEMPLATES_MESSAGE_KEY = "showSelectionTemplatesMessageSetting";
        private bool showSelectionTemplatesMessageDefault = true;

        private const string SHOW_TEMPLATES_LIST_MESSAGE_KEY = "showTemplatesListMessageSetting";
        private bool showTemplatesListMessageDefault = true;


        /// <summary>
        /// Created eagerly by the static initializer; the constructor only creates an empty
        /// AppSettings, so the settings file is first touched when a property reaches
        /// AppSettings.ApplicationSettings.
        /// </summary>
        private static ApplicationSettings instance = new ApplicationSettings();
        private AppSettings storage;

        private ApplicationSettings()
        {
            try
            {
                this.storage = new AppSettings();
            }
                
                
            catch (System.Exception ex)
            {
                // An exception here escapes the static field initializer, so the first access to
                // Instance would fail with TypeInitializationException.
                throw ex;
            }
        }

        public static ApplicationSettings Instance
        {
            get
            {
                return ApplicationSettings.instance;
            }
        }

        /// <summary>
        /// Returns true when the key was added or its value changed, and false when the stored
        /// value already equals value under Object.Equals, which compares boxed ints and bools by
        /// value. Each storage.ApplicationSettings access below builds a new dictionary, so the
        /// write lands in the newest one and persists only if Save follows before another read.
        /// </summary>
        public bool SaveValue(string key, Object value)
        {
            bool result = false;
            if (this.storage.ApplicationSettings.ContainsKey(key))
            {
                if (!Object.Equals(storage.ApplicationSettings[key], value))
                {
                    storage.ApplicationSettings[key] = value;
                    result = true;
                }

            }
            else
            {
                storage.ApplicationSettings.Add(key, value);
                result = true;
            }
            return result;

        }

        /// <summary>
        /// Casts the stored object straight to valueType, so it must already be that exact type (a
        /// boxed int cannot be read as long); otherwise InvalidCastException is thrown. The default
        /// is returned only when the key is absent, not when the stored value is null.
        /// </summary>
        public valueType GetValueOrDefault<valueType>(string key, valueType defaultValue)
        {
            valueType result;
            if (storage.ApplicationSettings.ContainsKey(key))
            {
                result = (valueType)storage.ApplicationSettings[key];
            }
            else
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Writes the whole collection back to disk. Every property setter calls it right after
        /// SaveValue, even when SaveValue reported no change.
        /// </summary>
        private void Save()
        {
            this.storage.Save();
        }




        //Properties
        

        public string ConvertedVideosFolder
        {
            get
            {
                return GetValueOrDefault<string>(CONVERSION_VIDEO_FOLDER_KEY, conversionVideoFolderDefault);
            }
            set
            {
                SaveValue(CONVERSION_VIDEO_FOLDER_KEY, value);
                Save();
            }
        }

        public string ConvertedMusicFolder
        {
            get
            {
                return GetValueOrDefault<string>(CONVERSION_MUSIC_FOLDER_KEY, conversionMusicFolderDefault);
            }
            set
            {
                SaveValue(CONVERSION_MUSIC_FOLDER_KEY, value);
                Save();
            }
        }

        public string ColorThemeStylePath
        {
            get
            {
                return GetValueOrDefault<string>(COLOR_THEME_KEY, colorThemeDefault);
            }
            set
            {
                SaveValue(COLOR_THEME_KEY, value);
                Save();
            }
        }

        /// <summary>
        /// GetValueOrDefault casts this value with (int), so whatever the file round-trip restores
        /// for this key must be an Int32.
        /// </summary>
        public int HistorySorting
        {
            get
            {
                return GetValueOrDefault<int>(HISTORY_SORTING_KEY, historySortingDefault);
            }
            set
            {
                SaveValue(HISTORY_SORTING_KEY, value);
                Save();
            }
        }

        public bool ShowWelcomeMessage
        {
            get
            {
                return GetValueOrDefault<bool>(SHOW_WELCOME_MESSAGE_KEY, showWelcomeMessageDefault);
            }
            set
            {
                SaveValue(SHOW_WELCOME_MESSAGE_KEY, value);
                Save();
            }
        }

        public bool ShowSelectionMessage
        {
            get
            {
                return GetValueOrDefault<bool>(SHOW_SELECTION_MESSAGE_KEY, showSelectionMessageDefault);
            }
            set
            {
                SaveValue(SHOW_SELECTION_MESSAGE_KEY, value);
                Save();
            }
        }

        public bool ShowSelectionTemplatesMessage
        {
            get
            {
                return GetValueOrDefault<bool>(SHOW_SELECTION_TEMPLATES_MESSAGE_KEY, showSelectionTemplatesMessageDefault);
            }
            set
            {
                SaveValue(SHOW_SELECTION_TEMPLATES_MESSAGE_KEY, value);
                Save();
            }
        }

        public bool ShowTemplatesListMessage
        {
            get
            {
                return GetValueOrDefault<bool>(SHOW_TEMPLATES_LIST_MESSAGE_KEY, showTemplatesListMessageDefault);
            }
            set
            {
                SaveValue(SHOW_TEMPLATES_LIST_MESSAGE_KEY, value);
                Save();
            }
        }
    }
    /// <summary>
    /// XmlRoot names the serialized list's root element Settings; each entry is written as a
    /// SettingsItem element holding Key and Value.
    /// </summary>
    [XmlRoot("Settings")]
    public class SettingsCollection : List<SettingsItem>
	{
		public SettingsCollection() {}
	}

    public class SettingsItem
    {
        public string Key { get; set; }
        /// <summary>
        /// Declared as object, so what GetValueOrDefault can cast back depends on the type the
        /// serializer restores for each stored value.
        /// </summary>
        public object Value { get; set; }
    }

    public class AppSettings
    {
        /// <summary>
        /// Stays null until the first ApplicationSettings read triggers Load.
        /// </summary>
        private SettingsCollection applicationSettings;
        /// <summary>
        /// Replaced with a new dictionary on every ApplicationSettings read; Save serializes
        /// whichever one was handed out last.
        /// </summary>
        private Dictionary<string, object> dic;

        private string SettingsFilePath
        {
            // SettingsFolder is joined to the file name with no separator inserted, so it must
            // already end with one.
            get { return FileUtilities.SettingsFolder + "settings.cydano"; }
        }

        /// <summary>
        /// Precondition: dic must already hold a dictionary, meaning ApplicationSettings has been
        /// read at least once, because UpdateCollection iterates it. FileMode.Create truncates any
        /// existing file before the new XML is written.
        /// </summary>
        public void Save()
        {
            UpdateCollection();

            FileStream fs = new FileStream(this.SettingsFilePath, FileMode.Create, FileAccess.Write);
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsCollection));
            serializer.Serialize(fs, applicationSettings);
            fs.Close();
        }

        private void Load()
        {
            // On first run, an empty file is written first so the open below always finds a file.
            // At this point dic is the empty dictionary the getter just created, so Save
            // serializes an empty list.
            if (!File.Exists(this.SettingsFilePath))
            {
                applicationSettings = new SettingsCollection();
                this.Save();
            }
            FileStream fs = new FileStream(this.SettingsFilePath, FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(SettingsCollection));
            XmlReaderSettings readerSettings = new XmlReaderSettings();
            // DTDs are rejected and no external resolver is used. A file containing a DOCTYPE
            // makes the reader throw, and the catch below turns that into the generic exception.
            readerSettings.DtdProcessing = DtdProcessing.Prohibit;
            readerSettings.XmlResolver = null;
            try
            {
                using (XmlReader reader = XmlReader.Create(fs, readerSettings))
                {
                    applicationSettings = (SettingsCollection)serializer.Deserialize(reader);
                }
            }
            catch
            {
                // Any read or parse failure is reported as a single exception after the stream is
                // closed.
                fs.Close();
                throw new Exception("Unable to desserialize settings file");
            }
            fs.Close();
        }

        public Dictionary<string, object> ApplicationSettings
        {
            get
            {
                // A new dictionary each time, so edits made to an earlier returned dictionary are
                // lost unless Save ran in between.
                dic = new Dictionary<string, object>();
                if (applicationSettings == null)
                {
                    this.Load();
                }
                this.UpdateDictionary();
                return dic;
            }
        }

        
        private void UpdateDictionary()
        {
            // Dictionary.Add throws if the file holds the same key twice or an item with a null
            // key, which makes every settings read fail.
            foreach (SettingsItem item in this.applicationSettings)
            {
                dic.Add(item.Key, item.Value);
            }
        }

        private void UpdateCollection()
        {
            applicationSettings = new SettingsCollection();
            // Rebuilds the list in the dictionary's enumeration order. Keys and Values enumerate
            // in matching order, so ElementAt(i) on both pairs each key with its own value.
            for (int i = 0; i < this.dic.Keys.Count; i++)
            {
                applicationSettings.Add(new SettingsItem()
                {
                    Key = dic.Keys.ElementAt<string>(i),
                    Value = dic.Values.ElementAt<object>(i)
                });
                
            }
        }
    }

    

    
}
