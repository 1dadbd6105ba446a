/*
 * Keeps the player's saved and recently played level seeds in a single instance stored as XML
 * under the user's application-data folder. Load must run before Instance or SaveLevel are used.
 * It fills the instance from the file or, on any read or parse failure, with empty lists.
 * SaveLevel moves a seed to the front of Saved, then writes the whole instance through Save and
 * reports the result in a popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace LSystemSpace
{
    [XmlRoot]
    public class SavedLevels
    {
        /// <summary>
        /// Null until Load runs.
        /// </summary>
        static SavedLevels instance;
        public static SavedLevels Instance
        {
            get { return instance; }
        }

        public static SavedLevels Load()
        {
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(SavedLevels));
                using (TextReader textReader = new StreamReader(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Star-Twine\\SavedLevels.xml")))
                    instance = (SavedLevels)deserializer.Deserialize(textReader);
            }
            catch (Exception)
            {
                // A missing or unreadable file is treated as having no saved data rather than as
                // an error.
                instance = new SavedLevels();
            }
            return instance;
        }

        /// <summary>
        /// Write failures are swallowed, so a failed save leaves only the in-memory list; the
        /// result says whether the file was written.
        /// </summary>
        public static bool Save()
        {
            try
            {
                // The folder is created first because StreamWriter does not create missing
                // directories.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Star-Twine\\");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                XmlSerializer serializer = new XmlSerializer(typeof(SavedLevels));
                using (TextWriter textWriter = new StreamWriter(Path.Combine(path, "SavedLevels.xml")))
                    serializer.Serialize(textWriter, instance);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// XmlSerializer writes these public fields. Saved holds the newest saved seed first.
        /// </summary>
        public List<int> Saved = new List<int>();
        public List<int> RecentlyPlayed = new List<int>();

        private SavedLevels()
        {
        }

        public void SaveLevel(int seed)
        {
            // Removing an existing copy first keeps each seed once, so saving 7 into [3, 7, 5]
            // gives [7, 3, 5].
            if (Saved.Contains(seed))
            {
                Saved.Remove(seed);
            }
            Saved.Insert(0, seed);
            // The in-memory list keeps the new order even when the write fails.
            if (Save())
                PopupNotification.instance.ShowNotification("Success", "The level has been saved.", false);
            else
                PopupNotification.instance.ShowNotification("Error", "The level could not be saved.", false);
        }
    }
}
