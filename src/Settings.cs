/*
 * Defines two XML-serializable classes. Settings holds display counts and a task pane flag and is
 * saved to or loaded from a file with XmlSerializer. HideData holds lists of database names and
 * tables. Loading falls back to the constructor defaults whenever reading or deserializing fails.
 */
namespace DatabaseLinker
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using Elnerex;

    [Serializable]
    public class Settings
    {
        public int CountShownRecords;

        public int CountShownRelationObjects;

        public bool ShowTaskPaneTab;

        public Settings()
        {
            // These defaults are also what LoadSettings returns when the file cannot be read.
            CountShownRecords = 10;
            CountShownRelationObjects = 10;
            ShowTaskPaneTab = false;
        }
        public static void SaveSettings(Settings settings, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                // Any exception during saving shows a warning from the resources instead of
                // propagating to the caller.
                TextWriter writer = new StreamWriter(fileName);
                serializer.Serialize(writer, settings);
                writer.Close();
            }
            catch
            { Utility.ShowWarning(global::DatabaseLinker.Properties.Resources.ErrorSaveSettings); }
        }

        public static Settings LoadSettings(string fileName)
        {
            // The default instance is created first, so a missing file or invalid XML returns 10,
            // 10 and false rather than null.
            Settings settings = new Settings();
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                using (TextReader reader = new StreamReader(fileName))
                    settings = (Settings)serializer.Deserialize(reader);
            }
            catch
            { }

            return settings;
        }
    }
    [Serializable]
    public class HideData
    {
        /// <summary>
        /// Each database name is written as an element named Database inside the Databases element.
        /// </summary>
        [XmlArrayItem("Database")]
        public List<string> Databases;

        public List<Table> Tables;

        /// <summary>
        /// Both lists start empty, so callers and the serializer never find them null on a fresh
        /// object.
        /// </summary>
        public HideData()
        {
            this.Databases = new List<string>();
            this.Tables = new List<Table>();
        }
    }
}
