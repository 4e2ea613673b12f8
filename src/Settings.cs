/*
 * Holds the application's persistent settings as one lazily created instance, loaded on first
 * access from an XML file under the user's application data folder. Each property setter marks the
 * settings changed only when the value differs, and SaveAppSettings writes the file only while
 * that mark is set. Loading copies the fields of a separately deserialized object into the shared
 * instance, then fills missing load and save directories with the user's personal folder.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using DalroFen.Forms;

namespace DalroFen
{
    /// <summary>
    /// Class for persistent application settings
    /// </summary>
    /// <remarks>
    /// Singleton
    /// </remarks>
    public class Settings
    {
        /// <summary>
        /// Set by the setters and by directory defaulting in LoadAppSettings, and never cleared, so
        /// once set every later SaveAppSettings call writes again.
        /// </summary>
        private bool appSettingsChanged = false;
        private int m_quality = 100;
        private string m_loadDirectory = null;
        private string m_saveDirectory = null;
        private int m_length = 640;
        /// <summary>
        /// These defaults stay in effect when no settings file exists or it cannot be read.
        /// </summary>
        private Dimension m_dimension = DalroFen.Forms.Dimension.WIDTH_OR_HEIGHT;
        
        protected static Settings self;
		
        /// <summary>
        /// The first call builds the instance and reads the file; later calls return the same
        /// object without rereading.
        /// </summary>
        public static Settings GetInstance()
        {
            if( self == null )
            {
                self = new Settings();
                self.LoadAppSettings();
            }
            return self;
        }

        protected Settings()
        {
        }

        public int Length
        {
            set
            {
                if (value != m_length)
                {
                    m_length = value;
                    appSettingsChanged = true;
                }
            }
            get
            {
                return m_length;
            }
        }
        public int Quality
        {
            set
            {
                if (value != m_quality)
                {
                    m_quality = value;
                    appSettingsChanged = true;
                }
            }
            get
            {
                return m_quality;
            }
        }
        public string LoadDirectory
        {
            set
            {
                // String inequality compares contents, so assigning an equal directory string does
                // not mark the settings changed.
                if (value != m_loadDirectory)
                {
                    m_loadDirectory = value;
                    appSettingsChanged = true;
                }
            }
            get
            {
                return m_loadDirectory;
            }
        }
        public string SaveDirectory
        {
            set
            {
                if (value != m_saveDirectory)
                {
                    m_saveDirectory = value;
                    appSettingsChanged = true;
                }
            }
            get
            {
                return m_saveDirectory;
            }
        }
        public Dimension Dimension
        {
            set
            {
                if (value != m_dimension)
                {
                    m_dimension = value;
                    appSettingsChanged = true;
                }
            }
            get
            {
                return m_dimension;
            }
        }

        /// <summary>
        /// Reads the settings file
        /// </summary>
        public bool LoadAppSettings()
        {
            XmlSerializer xs = null;
            FileStream fs = null;
            bool result = false;
            try
            {
                xs = new XmlSerializer(typeof(Settings));
                string file = Path.Combine(Application.UserAppDataPath, "DalroFen.config");
                FileInfo fi = new FileInfo(file);
                if (fi.Exists)
                {
                    fs = fi.OpenRead();
                    // The serializer builds its own Settings, not through GetInstance. Its
                    // property setters flag only that temporary object, and only the fields are
                    // copied here, so this instance is still unflagged after a clean load.
                    Settings settings = (Settings)xs.Deserialize(fs);
                    m_loadDirectory = settings.m_loadDirectory;
                    m_saveDirectory = settings.m_saveDirectory;
                    m_quality = settings.m_quality;
                    m_length = settings.m_length;
                    m_dimension = settings.m_dimension;
                    result = true;
                }
            } catch( Exception ex ) {
                // Any failure, including a malformed file, is shown in a message box and leaves
                // the defaults in place, with result false.
                MessageBox.Show(ex.Message);
            } finally {
                if (fs != null)
                    fs.Close();
            }
            // With no file, or a file without directories, the personal folder is filled in here,
            // and flagging it makes the next save write these values.
            if (m_loadDirectory == null)
            {
                m_loadDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                appSettingsChanged = true;
            }
            if (m_saveDirectory == null)
            {
                m_saveDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                appSettingsChanged = true;
            }
            return result;
        }

        /// <summary>
        /// Saves the settings file
        /// </summary>
        public bool SaveAppSettings()
        {
            // The return value is the changed flag rather than success: true means a write was
            // attempted, even if it failed and was reported in a message box.
            if (appSettingsChanged)
            {
                StreamWriter sw = null;
                XmlSerializer xs = null;
                try
                {
                    xs = new XmlSerializer(typeof(Settings));
                    string file = Path.Combine(Application.UserAppDataPath, "DalroFen.config");
                    // Passing false overwrites any existing file instead of appending to it.
                    sw = new StreamWriter(file, false);
                    xs.Serialize(sw, this);

                } catch( Exception ex ) {
                    MessageBox.Show(ex.Message);
                } finally {
                    if( sw != null )
                        sw.Close();
                }
            }
            return appSettingsChanged;
        }
    }
}
