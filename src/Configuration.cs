/*
 * Holds the user's settings and persists them as XML through XmlSerializer, which reads and writes
 * the public read/write properties. Load opens the given file. On any failure to open or parse it,
 * Load returns a default instance with empty strings and false flags and immediately saves it to
 * the same path. Save overwrites the file and, when the target folder is missing, creates it
 * before another attempt.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace NapsterScrobbler
{
    [Serializable]
    public class Configuration
    {
        private string username;
        private string passMD5;
        private string logFile;
		private bool autostart;
		private bool start_minimized;
        private bool msnNowPlaying;

        

        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string PassMD5
        {
            get { return passMD5; }
            set { passMD5 = value; }
        }

        public string Logfile
        {
            get { return logFile; }
            set { logFile = value; }
        }
		
		public bool Autostart
		{
			get { return autostart;}
			set {autostart = value;}
		}

		public bool StartMinimized
		{
			get { return start_minimized;}
			set {start_minimized = value;}
		}

		public bool MSNNowPlaying
		{
			get { return msnNowPlaying;}
			set  { msnNowPlaying = value;}
		}
		

		/// <summary>
        /// Saves the configuration in xml
        /// </summary>
        /// <param name="fileName">filename of the xml file</param>
        public void Save(string fileName)
        {
            try
            {
                // FileMode.Create truncates an existing file, so a save replaces the whole
                // previous configuration.
                FileStream configFile = new FileStream(fileName, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(this.GetType());
                serializer.Serialize(configFile, this);
                configFile.Close();
            }
            catch
            {
                // If the folder is missing, creates it and tries once more; any other failure
                // leaves the file as it was.
                if (!Directory.Exists(Path.GetDirectoryName(fileName)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(fileName));
                    this.Save(fileName);
                }
            }
        }

		public static Configuration Load(string fileName)
        {
            FileStream configFile = null;
            Configuration retval = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Configuration));
                configFile = new FileStream(fileName, FileMode.Open);
                // Deserialization builds the object through the parameterless constructor and the
                // property setters, so only public read/write properties round-trip.
                retval = (Configuration)serializer.Deserialize(configFile);
                configFile.Close();
            }
            catch
            {
                if (configFile != null)
                {
                    configFile.Close();
                }
                // Any exception, whether a missing file, an access error or malformed XML, lands
                // here and yields defaults.
                retval = new Configuration();
                retval.Username = "";
                retval.PassMD5 = "";
                retval.logFile = "";
				retval.Autostart = false;
				retval.StartMinimized = false;
                retval.MSNNowPlaying = false;
                // Writing the defaults back means a missing or unreadable file is replaced by a
                // valid one on first load.
                retval.Save(fileName);

            }
            return retval;
        }


	}
}
