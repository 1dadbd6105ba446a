/*
 * Holds user preferences as one shared object that XmlSerializer reads from and writes to
 * Settings.xml in a subfolder of the application-data folder. Load must run before Instance is
 * used, since Instance only returns what Load stored. Save writes that same object back.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace LSystemSpace
{
    [XmlRoot()]
    public class Settings
    {

        // Singleton instance
        static Settings instance;

        /// <summary>
        /// Each public field is saved as an XML element under its name. A field missing from the
        /// file keeps the default set here, so renaming a field loses its saved value.
        /// </summary>
        public bool FULL_SCREEN = true;
        public bool V_SYNC = true;

        public Keys FORWARD_KEY = Keys.W;
        public Keys BACK_KEY = Keys.S;
        public Keys LEFT_KEY = Keys.A;
        public Keys RIGHT_KEY = Keys.D;
        public Keys ROLL_LEFT_KEY = Keys.Q;
        public Keys ROLL_RIGHT_KEY = Keys.E;
        public Keys BOOST_KEY = Keys.Space;
        public Keys CHAT_KEY = Keys.Enter;
        public Keys PAUSE_KEY = Keys.Escape;

        public int SCREEN_WIDTH = 1280;
        public int SCREEN_HEIGHT = 720;

        public bool COLOUR_BLIND_MODE = false;

        public bool REFRACTION_ENABLED = true;
        public bool SOFT_PARTICLES_ENABLED = true;
        public bool POST_PROCESS_ENABLED = true;

        public float MOUSE_SENSITIVITY = 1;
        public float GAMMA_CORRECTION = 1;
        public float FOV = 70;

        public float SOUND_VOLUME = 1;
        public float MUSIC_VOLUME = 1;

        public int NUM_LEVELS_UNLOCKED = 1;
        public int CURRENT_LEVEL = 0;

        /// <summary>
        /// Has no initializer, so a file without this field leaves the enum's zero value.
        /// </summary>
        public HeuristicAIplayer.Difficulty DIFFICULTY;

        /// <summary>
        /// Enum values are written by member name; renaming a member makes older files fail to
        /// load, which sends Load to the all-default path.
        /// </summary>
        public enum MultiplayerSearchType
        {
            Internet,
            Private,
            LAN
        }

        public MultiplayerSearchType MULTIPLAYER_SEARCH_TYPE = MultiplayerSearchType.Internet;
        public NetCommon.MultiplayerLevel MULTIPLAYER_LEVEL;
        public string MULTIPLAYER_NICKNAME = "";
        public string HOST_ADDRESS = "";
        public string MATCHMAKER_ADDRESS = "matchmaking.example"; // host name of the matchmaking server


        [XmlIgnore]//No need to save this
        public bool foundSettings = false;

        private Settings() { }

        // Get singleton instance
        public static Settings Instance
        {
            get
            {
                return instance;
            }
        }

        public static Settings Load()//Load settings from a file
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                using (TextReader reader = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Star-Twine\\Settings.xml")))
                    instance = (Settings)serializer.Deserialize(reader);
                // foundSettings is excluded from the file, so it is set here to tell callers that
                // a saved file was read; on the default path it stays false.
                instance.foundSettings = true;
            }
            catch (Exception)//If that doesn't work (e.g first time opening game), return default settings
            {
                // Any failure, such as a missing file or unreadable XML, replaces all settings
                // with the defaults.
                instance = new Settings();
            }
            return instance;
        }

        public static void Save()//Save settings to a file
        {
            try
            {
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Star-Twine\\");
                // The folder is created on first save, since Load never creates it.
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                // If serializing throws, the writer is still closed, and the exception is
                // swallowed.
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                using (TextWriter writer = new StreamWriter(Path.Combine(dir, "Settings.xml")))
                    serializer.Serialize(writer, instance);
            }
            catch (Exception)//If it fails for some reason, it's not a massive deal, so just give up
            {
                return;
            }
        }
    }
}
