/*
 * Holds one saved database connection as an XML-serializable record: its identity, schema type
 * name, server and database, plus lists of tables, relations, columns and topic titles. Instance
 * methods look things up in those lists. Static helpers work over the shared Component.connections
 * list. AddConnection registers a connection: it renames a duplicate display name, adds the
 * connection only if its uri is new and its type is a known schema type, and can write it to a
 * file named after the uri. LoadConnectionFile reads such a file back, and Clone makes a deep
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;

namespace DatabaseLinker
{
    [Serializable]
    public class Connection : ICloneable, IComparable
    {
        [XmlAttribute]
        public string uri;
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string type;
        [XmlAttribute]
        public bool enabled;
        [XmlElement("Server")]
        public string server;
        [XmlElement("Database")]
        public string database;
        [XmlArrayItem("Table")]
        public List<string> Tables;
        public List<Relation> Relations;
        public List<Column> Columns;
        public List<TopicTitle> TopicTitles;

        /// <summary>
        /// Every list and string starts non-null, and enabled starts true. XmlSerializer calls this
        /// constructor, so a file lacking those elements still yields empty lists that the lookups
        /// below can iterate without null checks.
        /// </summary>
        public Connection()
        {
            Tables = new List<string>();
            Relations = new List<Relation>();
            Columns = new List<Column>();
            TopicTitles = new List<TopicTitle>();
            enabled = true;

            uri = string.Empty;
            name = string.Empty;
            type = string.Empty;
            database = string.Empty;
            server = string.Empty;
        }

        /// <summary>
        /// Returns true only when some column entry of that table has basic set; a table with only
        /// non-basic entries, or with none, gives false.
        /// </summary>
        public bool ContainsBasicColumns(string tableName)
        {
            foreach (Column column in Columns)
            {
                if (column.tableName == tableName)
                {
                    if (column.basic == true)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This looks in TopicTitles, not at the header flag of Columns: any title entry for the
        /// table counts.
        /// </summary>
        public bool ContainsHeaderColumns(string tableName)
        {
            foreach (TopicTitle topicTitle in TopicTitles)
            {
                if (topicTitle.tableName == tableName)
                    return true;
            }
            return false;
        }

        public bool ContainsTable(string tableName)
        {
            foreach (string table in Tables)
            {
                if (table == tableName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Matches the table only as primaryTable; ContainsRelationBothWays also accepts it as
        /// foreignTable.
        /// </summary>
        public bool ContainsRelation(string tableName)
        {
            foreach (Relation relation in Relations)
            {
                if (relation.primaryTable == tableName)
                    return true;
            }
            return false;
        }

        public bool ContainsRelationBothWays(string tableName)
        {
            foreach (Relation relation in Relations)
            {
                if (relation.primaryTable == tableName || relation.foreignTable == tableName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Compares the five key fields rather than references, so a clone of a stored relation is
        /// found; uri takes no part in the match.
        /// </summary>
        public bool ContainsRelation(Relation relation)
        {
            foreach (Relation r in Relations)
            {
                if (r.foreignKey == relation.foreignKey && r.primaryKey == relation.primaryKey && r.foreignTable == relation.foreignTable &&
                    r.primaryTable == relation.primaryTable && r.relationName == relation.relationName)
                    return true;
            }
            return false;
        }

        public bool IsBasicColumn(string tableName, string columnName)
        {
            foreach (Column column in Columns)
            {
                if (column.columnName == columnName && column.tableName == tableName)
                {
                    if (column.basic)
                        return true;
                }
            }

            return false;
        }

        public string GetTopicTitle(string tableName)
        {
            foreach (TopicTitle topicTitle in TopicTitles)
            {
                if (topicTitle.tableName == tableName)
                    return topicTitle.value;
            }
            return null;
        }

        public Relation GetRelation(string uri)
        {
            foreach (Relation relation in Relations)
            {
                if (relation.uri == uri)
                    return relation;
            }
            return null;
        }

        /// <summary>
        /// Direction matters: a relation stored with primary A and foreign B is not found by asking
        /// for primary B and foreign A. The first match wins.
        /// </summary>
        public Relation GetRelation(string primaryTable, string foreignTable)
        {
            foreach (Relation relation in Relations)
            {
                if (relation.primaryTable == primaryTable && relation.foreignTable == foreignTable)
                    return relation;
            }
            return null;
        }

        public override string ToString()
        {
            return name;
        }

        /// <summary>
        /// Returns true only when the connection was actually added. A name already in use is
        /// changed to a numbered one on the passed object even if the add is then refused, because
        /// the rename runs before the uri and type checks. The file name removes the connection
        /// prefix plus dot from the uri: a uri of that prefix followed by ".abc" is saved as abc
        /// with the connection extension, under UserDir joined with FolderConnection.
        /// </summary>
        public static bool AddConnection(Connection connection, bool save)
        {
            if (connection != null)
            {
                bool containsConnection = Connection.HasConnection(Component.connections, connection.uri);
                bool containsSchemaType = SchemaType.HasSchemaType(Component.schemaTypes, connection.type);

                if (Connection.CheckConnectionName(connection.name))
                    connection.name = Connection.GetConnectionName(connection.name);

                if (!containsConnection)
                {
                    if (containsSchemaType)
                    {
                        Component.connections.Add(connection);

                        if (save)
                        {
                            Connection.SaveConnection(connection, 
                                string.Concat(Elnerex.Utility.UserDir, DatabaseLinker.FolderConnection, "\\", 
                                connection.uri.Replace(string.Concat(DatabaseLinker.UriConnection, "."), string.Empty), DatabaseLinker.ExtensionConnection));
                        }
                    }
                }

                return !containsConnection && containsSchemaType;
            }

            return false;
        }

        /// <summary>
        /// An existing file is overwritten. Any failure while creating, serializing or writing the
        /// file shows a warning instead of throwing.
        /// </summary>
        public static void SaveConnection(Connection connection, string fileName)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Connection));
                TextWriter writer = new StreamWriter(fileName);
                serializer.Serialize(writer, connection);
                writer.Close();
            }
            catch
            {
                Elnerex.Utility.ShowWarning(Properties.Resources.ErrorSaveConnection);
            }
        }

        /// <summary>
        /// DTD processing is prohibited and no resolver is set for the reader. Any exception, such
        /// as a missing file or malformed XML, is swallowed and yields null, so callers must check
        /// the result.
        /// </summary>
        public static Connection LoadConnectionFile(string fileName)
        {
            Connection connection = null;

            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Connection));
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                settings.XmlResolver = null;
                using (TextReader reader = new StreamReader(fileName))
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                    connection = (Connection)serializer.Deserialize(xmlReader);
            }
            catch
            {
            }

            return connection;
        }

        /// <summary>
        /// Matches on uri. The comparison is exact.
        /// </summary>
        public static Connection GetConnection(string connectionUri)
        {
            foreach (Connection connection in Component.connections)
            {
                if (connection.uri == connectionUri)
                    return connection;
            }

            return null;
        }

        public static bool HasConnection(List<Connection> connections, string connectionUri)
        {
            foreach (Connection connection in connections)
            {
                if (connection.uri == connectionUri)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true when an existing connection already has exactly this name (case-sensitive),
        /// meaning the name is not free.
        /// </summary>
        public static bool CheckConnectionName(string name)
        {
            foreach (Connection connection in Component.connections)
            {
                if (connection.name == name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Tries name + " 1", name + " 2" and so on until no connection uses the result. With
        /// "Sales" and "Sales 1" taken, the loop checks "Sales 1", then returns "Sales 2". The bare
        /// name is never returned.
        /// </summary>
        public static string GetConnectionName(string name)
        {
            int counter = 1;
            string connectionName = string.Empty;
            bool check = true;

            while (check)
            {
                connectionName = name + " " + counter.ToString();

                check = CheckConnectionName(connectionName);

                counter++;
            }

            return connectionName;
        }

        #region ICloneable Member

        /// <summary>
        /// Relations, columns and topic titles are cloned one by one into the fresh lists the
        /// constructor made, and table names are copied over, so editing the clone's lists leaves
        /// this connection unchanged.
        /// </summary>
        public object Clone()
        {
            Connection clone = new Connection();

            clone.uri = this.uri;
            clone.name = this.name;
            clone.type = this.type;
            clone.enabled = this.enabled;
            clone.server = this.server;
            clone.database = this.database;

            foreach (Relation relation in this.Relations)
            {
                clone.Relations.Add((Relation)relation.Clone());
            }

            foreach (Column column in this.Columns)
            {
                clone.Columns.Add((Column)column.Clone());
            }

            foreach (TopicTitle topicTitle in this.TopicTitles)
            {
                clone.TopicTitles.Add((TopicTitle)topicTitle.Clone());
            }

            foreach (string table in this.Tables)
            {
                clone.Tables.Add(table);
            }

            return clone;
        }

        #endregion

        #region IComparable Member

        /// <summary>
        /// Orders connections by name through ToString, using the culture-sensitive string
        /// comparison; a null or non-Connection argument throws ArgumentException.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is Connection)
            {
                Connection temp = (Connection)obj;

                return this.ToString().CompareTo(temp.ToString());
            }

            throw new ArgumentException();
        }

        #endregion
    }
}
