/*
 * Describes one database schema type: its uri, name, provider, connection string, options, hidden
 * data and per-schema info, each type serialized to its own XML file. serverType and
 * informationText are not serialized; UpdateInformation derives them from the uri after a load.
 * Static helpers keep the shared list Component.schemaTypes free of duplicate uris, look types up
 * by uri, and save or load single files. Instances sort by name, then by provider name.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Elnerex;
#endregion

namespace DatabaseLinker
{
    /// <summary>
    /// Class for the database schema type
    /// </summary>
    [Serializable]
    public class SchemaType : IComparable
    {
        #region public fields --------------------------------------------------------------------
        /// <summary>
        /// Marked XmlIgnore, so a save drops these two fields; UpdateInformation recomputes them
        /// after loading.
        /// </summary>
        [XmlIgnore()]
        public ServerType serverType;
        [XmlIgnore()]
        public String informationText;
        [XmlAttribute()]
        public String uri;
        [XmlAttribute()]
        public String name;
        [XmlAttribute()]
        public String providerName;
        [XmlAttribute()]
        public Boolean enabled;
        [XmlAttribute()]
        public String connectionString;
        public Options Options;
        public HideData HideData;
        public List<SchemaInfo> SchemaInfos;
        #endregion -------------------------------------------------------------------------------
        
        #region public read-only properties ------------------------------------------------------
        /// <summary>
        /// Returns the first SchemaInfo whose name matches exactly, or null when none does.
        /// </summary>
        public SchemaInfo this[String schemaName]
        {
            get
            {
                foreach (SchemaInfo schemaInfo in SchemaInfos)
                    if (schemaInfo.name == schemaName) return schemaInfo;
                return null;
            }
        }
        #endregion -------------------------------------------------------------------------------
    
        #region constructors ---------------------------------------------------------------------
        /// <summary>
        /// A new instance starts enabled, with an empty connection string and generic data-source
        /// settings until UpdateInformation runs.
        /// </summary>
        public SchemaType()
        {
            Options = new Options();
            HideData = new HideData();
            SchemaInfos = new List<SchemaInfo>();
            enabled = true;
            connectionString = String.Empty;
            serverType = ServerType.DataSource;
            informationText = Properties.Resources.StringsConnectionHelpGeneric;
        }
        #endregion -------------------------------------------------------------------------------

        #region public methods -------------------------------------------------------------------
        public override String ToString()
        {
            return name;
        }
        
        /// <summary>
        /// A known uri selects a server type and help text. The CSV uri maps to Folder, one uri
        /// maps to Server, and four map to File. Any other uri falls back to DataSource with the
        /// generic help text.
        /// </summary>
        public void UpdateInformation()
        {
            // Server type for showing our information
            switch (uri)
            {
                case "uri:elnerex.mindmanager.databaselinker.schemas.mysql":
                    serverType = ServerType.Server;
                    informationText = Properties.Resources.StringsConnectionHelpMySql;
                    break;
                case "uri:elnerex.mindmanager.databaselinker.schemas.excel.97-2003":
                    serverType = ServerType.File;
                    informationText = Properties.Resources.StringsConnectionHelpExcel;
                    break;
                case "uri:elnerex.mindmanager.databaselinker.schemas.excel.2007":
                    serverType = ServerType.File;
                    informationText = Properties.Resources.StringsConnectionHelpExcel;
                    break;
                case "uri:elnerex.mindmanager.databaselinker.schemas.csv":
                    serverType = ServerType.Folder;
                    informationText = Properties.Resources.StringsConnectionHelpCsv;
                    break;
                case "uri:elnerex.mindmanager.databaselinker.schemas.access.2007":
                    serverType = ServerType.File;
                    informationText = Properties.Resources.StringsConnectionHelpAccess;
                    break;
                case "uri:elnerex.mindmanager.databaselinker.schemas.access.97-2003":
                    serverType = ServerType.File;
                    informationText = Properties.Resources.StringsConnectionHelpAccess;
                    break;
                default:
                    serverType = ServerType.DataSource;
                    informationText = Properties.Resources.StringsConnectionHelpGeneric;
                    break;
            }

            // If the chosen resource text is empty, the generic help text is used in its place.
            informationText = informationText == String.Empty ? Properties.Resources.StringsConnectionHelpGeneric : informationText;
        }
        
        #endregion -------------------------------------------------------------------------------

        #region public static methods -------------------------------------------------------------
        /// <summary>
        /// Returns true only when the type is new and was added. It returns false for null or for a
        /// uri already in the list. With save set, the file is written to the schema-type folder in
        /// the user directory and named after schemaType.name.
        /// </summary>
        public static Boolean AddSchemaType(SchemaType schemaType, Boolean save)
        {
            if (schemaType != null)
            {
                Boolean containsSchemaType = HasSchemaType(Component.schemaTypes, schemaType.uri);
                if (!containsSchemaType)
                {
                    Component.schemaTypes.Add(schemaType);
                    if (save) SaveSchemaType(schemaType, Utility.UserDir + DatabaseLinker.FolderSchemaType + "\\" + schemaType.name + DatabaseLinker.ExtensionSchemaType);
                }
                return !containsSchemaType;
            }
            return false;
        }
        
        public static void SaveSchemaType(SchemaType schemaType, String fileName)
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(SchemaType));
                TextWriter w = new StreamWriter(fileName);
                s.Serialize(w, schemaType);
                w.Close();
            }
            catch
            {
                // A failure is shown as a warning and is not rethrown.
                Utility.ShowWarning(Properties.Resources.ErrorSaveSchemaType);
            }
        }

        /// <summary>
        /// Returns null without a warning on any failure.
        /// </summary>
        public static SchemaType LoadSchemaTypeFile(String fileName)
        {
            SchemaType schemaType = null;
            
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(SchemaType));
                using (TextReader r = new StreamReader(fileName))
                    schemaType = (SchemaType)s.Deserialize(r);

                // Fills the two ignored fields. If deserialization throws, this line is skipped
                // and null is returned.
                schemaType.UpdateInformation();
            }
            catch
            {
            }

            return schemaType;
        }

        /// <summary>
        /// Searches only the shared Component.schemaTypes list and returns the first uri match, or
        /// null.
        /// </summary>
        public static SchemaType GetSchemaType(String schemaTypeUri)
        {
            foreach (SchemaType schemaType in Component.schemaTypes)
                if (schemaType.uri == schemaTypeUri) return schemaType;
            return null;
        }


        public static Boolean HasSchemaType(List<SchemaType> schemaTypes, String schemaTypeUri)
        {
            foreach (SchemaType schemaType in schemaTypes)
                if (schemaType.uri == schemaTypeUri) return true;
            return false;
        }

        #endregion -------------------------------------------------------------------------------

        #region interface IComparer methods ------------------------------------------------------
        /// <summary>
        /// Compares by name and, on a tie, by provider name. For example, name "A" with provider
        /// "x" sorts before name "A" with provider "y". Any object that is not a SchemaType throws
        /// ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is SchemaType)
            {
                SchemaType temp = (SchemaType)obj;
                
                if (this.name.CompareTo(temp.name) == 0)
                {
                    return this.providerName.CompareTo(temp.providerName);
                }
                else
                {
                    return this.name.CompareTo(temp.name);
                }
            }
            throw new ArgumentException();
        }

        #endregion -------------------------------------------------------------------------------
    }
}
