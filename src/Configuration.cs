/*
 * Holds the lists of connections and schema types, written to and read from an XML file with
 * XmlSerializer. The add methods skip null and any item whose uri is already in the list, so each
 * uri is stored once. Save and load report a failure only by a warning; load then returns null, so
 * callers must check its result.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using Elnerex;

namespace DatabaseLinker
{
    [Serializable]
    public class Configuration
    {
        #region public fields --------------------------------------------------------------------
        /// <summary>
        /// Public fields are what XmlSerializer writes, so renaming them changes the file format.
        /// </summary>
        public List<Connection> Connections; 
        public List<SchemaType> SchemaTypes;
        #endregion -------------------------------------------------------------------------------

        #region constructors ---------------------------------------------------------------------
        /// <summary>
        /// XmlSerializer needs this parameterless constructor; both lists start empty rather than
        /// null.
        /// </summary>
        public Configuration()
        {
            Connections = new List<Connection>();
            SchemaTypes = new List<SchemaType>();
        }
        #endregion -------------------------------------------------------------------------------

        #region public methods -------------------------------------------------------------------
        public void AddSchemaType(SchemaType schemaType)
        {
            if (schemaType != null && !SchemaType.HasSchemaType(SchemaTypes, schemaType.uri))
                SchemaTypes.Add(schemaType);
       }

        public void AddConnection(Connection connection)
        {
            if (connection != null && !Connection.HasConnection(Connections, connection.uri))
                Connections.Add(connection);
        }
        #endregion -------------------------------------------------------------------------------

        #region public static methods ------------------------------------------------------------
        /// <summary>
        /// Any failure, such as a bad path or a serialization error, is shown as a warning and not
        /// rethrown.
        /// </summary>
        public static void SaveConfiguration(Configuration configuration, String fileName)
        {
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(Configuration));
                // The using block closes the writer even when serialization throws, before the
                // warning is shown.
                using (TextWriter w = new StreamWriter(fileName))
                    s.Serialize(w, configuration);
            }
            catch
            {
                Utility.ShowWarning(Properties.Resources.ErrorSaveConfiguration);            
            }
        }

        /// <summary>
        /// Returns null after a warning when the file cannot be opened or deserialized.
        /// </summary>
        public static Configuration LoadConfiguration(String fileName)
        {
            Configuration configuration = null;
            try
            {
                XmlSerializer s = new XmlSerializer(typeof(Configuration));
                using (TextReader r = new StreamReader(fileName))
                    configuration = (Configuration)s.Deserialize(r);
            }
            catch
            {
                Utility.ShowWarning(Properties.Resources.ErrorLoadConfiguration);            
            }

            return configuration;
        }
        #endregion -------------------------------------------------------------------------------
    }
}
