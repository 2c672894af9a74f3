/*
 * Builds a mind map for configuring one database connection and turns it back into saved settings:
 * which tables are hidden, which columns form topic titles or are basic columns, and which column
 * pairs are related. The constructor loads the connection, checks the schema once and starts a
 * host transaction. Its execute handler adds a side bar, builds table and column topics from the
 * live schema, restores stored relations, hidden tables and marked columns as relationships,
 * control strips and attributes, then saves the map. SaveConfigurationMap reverses this: it
 * rebuilds the connection's lists from the attributes in the DatabaseLinker.Uri namespace, writes
 * the connection file and refreshes business types on the same connection. Those attributes are
 * the state that links both directions, and Dispose releases the bar and document references.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    /// <summary>
    /// Holds host objects that Dispose releases, so the owner must call Dispose once the map is no
    /// longer used.
    /// </summary>
    class ConfigurationMap : IDisposable
    {
        readonly Elnerex.MindManager.Interop.Application _application;
        /// <summary>
        /// _documentBar is the host's bar, added inside the transaction handler, so it stays null
        /// if that handler never ran; documentBar is the control created in the constructor, whose
        /// window handle the host bar shows.
        /// </summary>
        Elnerex.MindManager.Interop.Document _document;
        Elnerex.MindManager.Interop.DocumentBar _documentBar;
        DocumentBar documentBar;

        Connection _connection;
        SchemaType _schemaType;
        /// <summary>
        /// Computed once in the constructor and read by the transaction handler to decide whether
        /// to build the map at all.
        /// </summary>
        bool _valid;
        string _uri;

        /// <summary>
        /// Opens a new map for the connection with the given uri, adds the document bar beside it
        /// and fills it from the live schema in a host transaction. The connection counts as valid
        /// when its tables can be read.
        /// </summary>
        public ConfigurationMap(string uri)
        {
            _application = Component.application;
            _uri = uri;
            _connection = Connection.GetConnection(uri);
            _schemaType = SchemaType.GetSchemaType(_connection.type);
            // A null result marks the connection invalid; the handler runs the same schema query
            // again for the actual table list.
            _valid = DataLayer.GetSchemaWithRestrictions(new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables)) != null;

            _document = _application.AllDocuments.Add(true);
            documentBar = new DocumentBar();
            // The document events find the map in this list by its document.
            Component.configurationMaps.Add(this);

            // The handler is attached before Start, and all map content, the side bar and the file
            // save happen in transaction_Execute.
            Transaction transaction = _document.NewTransaction(Properties.Resources.TransactionConfigurationMap);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_Execute);
            transaction.Start();
        }

        public Elnerex.MindManager.Interop.Document Document
        {
            get { return _document; }
        }

        /// <summary>
        /// Searches the subtopics of parentTopic for one whose text matches and whose uri attribute
        /// equals the given marker, returning the first match. For example, looking up "Orders"
        /// with the table marker finds the table topic but not a column topic also named "Orders".
        /// </summary>
        Topic GetTopic(string topicText, Topic parentTopic, string uri)
        {
            // A parent that was not found has no subtopics to look in.
            if (parentTopic == null) return null;
            foreach (Topic subTopic in parentTopic.AllSubTopics)
            {
                if (subTopic.Text == topicText && subTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == uri)
                {
                    return subTopic;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans the relationships of the host's active document for a configuration relation whose
        /// two ends are column topics. Direction matters: it matches only when primaryTopic is the
        /// first connected object and secondaryTopic the second, compared by Guid, so a relation
        /// drawn from B.AId to A.Id does not match a lookup for A.Id to B.AId.
        /// </summary>
        Relationship GetRelationship(Topic primaryTopic, Topic secondaryTopic)
        {
            foreach (Relationship relationship in _application.ActiveDocument.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllRelationships, true))
            {
                if (relationship.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationRelation && relationship.ConnectedObject1.Type == MmDocumentObjectType.mmDocObjTypeTopic && relationship.ConnectedObject2.Type == MmDocumentObjectType.mmDocObjTypeTopic)
                {
                    Topic topic1 = (Topic)relationship.ConnectedObject1;
                    Topic topic2 = (Topic)relationship.ConnectedObject2;
                    if (topic1.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn && topic2.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn && topic1.Guid == primaryTopic.Guid && topic2.Guid == secondaryTopic.Guid)
                    {
                        return relationship;
                    }
                }
            }
 
            return null;
        }

        /// <summary>
        /// Hides every bar attached to the document, not just the one this class added.
        /// </summary>
        public void HideDocumentBar()
        {
            foreach (Elnerex.MindManager.Interop.DocumentBar documentBar in _document.DocumentBars)
            {
                documentBar.IsVisible = false;
            }
        }

        /// <summary>
        /// Deletes the namespace attributes on topics only, so SaveConfigurationMap no longer finds
        /// table, column or flag markers on them; relationships and the document's own attributes
        /// are left as they are.
        /// </summary>
        public void RemoveAllInformation()
        {
            foreach (Topic topic in _document.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, true))
            {
                topic.GetAttributes(DatabaseLinker.Uri).DeleteAll();
            }
        }

        public void SaveConfigurationMap()
        {
            // Clearing all four lists first makes the save replace the stored configuration
            // instead of adding to it.
            _connection.Relations.Clear();
            _connection.Columns.Clear();
            _connection.Tables.Clear();
            _connection.TopicTitles.Clear();

            foreach (Relationship relationship in _document.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllRelationships, true))
            {
                // Any relationship carrying the uri attribute counts, whatever its value; both
                // ends are cast to Topic, and each end's table name comes from its parent topic.
                if (relationship.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeUri))
                {
                    Relation relation = new Relation()
                    {
                        primaryTable = ((Topic)relationship.ConnectedObject1).ParentTopic.Text,
                        foreignTable = ((Topic)relationship.ConnectedObject2).ParentTopic.Text,
                        primaryKey = ((Topic)relationship.ConnectedObject1).Text,
                        foreignKey = ((Topic)relationship.ConnectedObject2).Text
                    };
                    // With no callout the name is built from the ends, e.g. "Orders: Id -> Lines:
                    // OrderId"; otherwise the text of the callout at index 1 is used, which is
                    // where the fill step puts the name.
                    relation.relationName = relationship.AllCalloutTopics.Count == 0 ? string.Format("{0}: {1} -> {2}: {3}", relation.primaryTable, relation.primaryKey, relation.foreignTable, relation.foreignKey) : relationship.AllCalloutTopics[1].Text;
                    // The uri is a hash of the four names joined together, so a relation between
                    // the same tables and keys gets the same uri on every save.
                    relation.uri = Elnerex.Utility.CreateHash(relation.primaryTable + relation.foreignTable + relation.primaryKey + relation.foreignKey);
                    _connection.Relations.Add(relation);
                }
            }

            foreach (Topic topic in _document.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, true))
            {
                // A table counts as hidden when the hidden attribute is present; its value is not
                // read.
                if (topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationTable && topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeTableHidden))
                {
                    _connection.Tables.Add(topic.Text);
                }

                if (topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn)
                {
                    // Only columns marked as title text, as basic or as both are stored; header
                    // reflects the title-text attribute and the table name comes from the parent
                    // topic.
                    if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnBasic) || topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnText))
                    {
                        Column column = new Column()
                        {
                            header = topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnText),
                            basic = topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnBasic),
                            columnName = topic.Text,
                            tableName = topic.ParentTopic.Text
                        };
                        _connection.Columns.Add(column);
                    }
                }
            }

            // Collects distinct table names in the order first met, so only tables with at least
            // one marked column get a title entry.
            List<string> tableNames = new List<string>();
            foreach (Column column in _connection.Columns)
            {
                if (!tableNames.Contains(column.tableName))
                {
                    tableNames.Add(column.tableName);
                }
            }
            // A table whose marked columns are all basic and none title text ends up with an empty
            // title.
            foreach (string tableName in tableNames)
            {
                string title = "";
                foreach (Column column in _connection.Columns)
                {
                    if (column.tableName == tableName && column.header)
                    {
                        title = title + "[" + column.columnName + "]: ";
                    }
                }
                if (title.Length > 0)
                {
                    // Removes the trailing ": " left by the loop, so the title "[Id]: [Name]: "
                    // becomes "[Id]: [Name]". An empty string is left as is, which still yields a
                    // title entry for the table.
                    title = title.Remove(title.Length - 2);
                }
                _connection.TopicTitles.Add(new TopicTitle(tableName, title));
            }


            // The file name is the connection uri with its "UriConnection." prefix removed, placed
            // in the user's connection folder; the map file uses the same base name with its own
            // extension.
            Connection.SaveConnection(_connection, Elnerex.Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection);

            // Business types bound to this connection rebuild their relation commands so that the
            // relations just saved take effect.
            foreach (BusinessType businessType in Component.businessTypes)
            {
                if (businessType.ConnectionUri == _connection.uri)
                {
                    businessType.UpdateRelationCommands();
                }
            }
        }

        void transaction_Execute(Elnerex.MindManager.Interop.Document pDocument)
        {
            // The bar is added inside the transaction, sized to the control's preferred size and
            // docked on the right.
            _documentBar = _document.DocumentBars.Add(documentBar.Handle.ToInt32(), false);
            _documentBar.BarPlacement = Elnerex.MindManager.Interop.MmBarPlacement.mmBarPlacementRight;
            _documentBar.Size = documentBar.PreferredSize;
            _documentBar.IsVisible = true;

            DataObject dataObject = new DataObject(_connection, _schemaType, DatabaseLinker.SchemaTypeTables);
            // These document attributes mark the map as a configuration map and record which
            // connection it belongs to.
            _document.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfiguration);
            _document.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeConnectionUri, _connection.uri);
            _document.CentralTopic.Title.Text = _connection.name;
            _document.CentralTopic.Title.ReadOnly = true;
            _document.CentralTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationDatabase);
            _document.CentralTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _connection.name);

            // For an invalid connection the map keeps only the titled central topic and the bar;
            // no table topics are built and the map file is not saved.
            if (!_valid)
            {
                Elnerex.Utility.ShowWarning(Properties.Resources.ErrorConfiguratonConnectionInvalid);
                documentBar.UpdateData();
                return;
            }

            object[] tables = DataLayer.GetSchemaWithRestrictions(dataObject);

            // Control strips are cleared on all topics first, so restoring them below does not
            // stack duplicates when the map is filled again.
            foreach (Topic topic in _document.Range(Elnerex.MindManager.Interop.MmRange.mmRangeAllTopics, true))
            {
                ControlStrips.RemoveAllControlStrips(topic);
            }

            if (tables != null)
            {
                foreach (object table in tables)
                {
                    // An existing topic with this text and the table marker is reused, so filling
                    // again does not duplicate tables; otherwise a new subtopic is added.
                    Topic tableTopic = GetTopic(table.ToString(), _document.CentralTopic, DatabaseLinker.UriConfigurationTable);
                    tableTopic = tableTopic == null ? _document.CentralTopic.AddSubTopic(table.ToString()) : tableTopic;
                    tableTopic.Title.ReadOnly = true;
                    tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationTable);
                    // The database name comes from the central topic's text, which was set to the
                    // connection name above.
                    tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _document.CentralTopic.Text);
                    tableTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, tableTopic.Text);

                    // One dataObject serves every table; setting CurrentTable before GetColumns
                    // selects which table's columns are read.
                    dataObject.CurrentTable = new DataTable(table.ToString());
                    DataTable dataTable = DataLayer.GetColumns(dataObject);

                    foreach (DataColumn dataColumn in dataTable.Columns)
                    {
                        // Columns of type sbyte, byte or byte[] get no topic, so they cannot be
                        // marked as title or basic columns.
                        if (dataColumn.DataType != typeof(sbyte) && dataColumn.DataType != typeof(byte[]) && dataColumn.DataType != typeof(System.Byte))
                        {
                            Topic columnTopic = GetTopic(dataColumn.ColumnName, tableTopic, DatabaseLinker.UriConfigurationColumn);
                            columnTopic = columnTopic == null ? tableTopic.AddSubTopic(dataColumn.ColumnName) : columnTopic;
                            columnTopic.Title.ReadOnly = true;
                            columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationColumn);
                            columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeDatabase, _document.CentralTopic.Text);
                            columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTable, tableTopic.Text);
                            columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumn, columnTopic.Text);
                            // Stores the full .NET type name of the column, e.g. "System.Int32".
                            columnTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue("Type", dataColumn.DataType.ToString());
                        }
                    }
                }
            }

            foreach (Relation relation in _connection.Relations)
            {
                // The lookups return null if a stored table or column no longer exists in the
                // schema; such a relation is not shown, so the next save drops it.
                Topic primaryTopic = GetTopic(relation.primaryKey, GetTopic(relation.primaryTable, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn);
                Topic secondaryTopic = GetTopic(relation.foreignKey, GetTopic(relation.foreignTable, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn);
                if (primaryTopic == null || secondaryTopic == null) continue;
                Relationship relationship = GetRelationship(primaryTopic, secondaryTopic);
                // An existing relationship between the two column topics is reused; otherwise one
                // is drawn from the primary key topic to the foreign key topic under the stored
                // name.
                relationship = relationship == null ? primaryTopic.AllRelationships.AddToTopic(secondaryTopic, relation.relationName) : relationship;
                // A callout is added only when none exists, so the name that SaveConfigurationMap
                // reads back is set once.
                if (relationship.AllCalloutTopics.Count == 0)
                {
                    relationship.AllCalloutTopics.Add(string.Empty).Text = relation.relationName;
                }
                // Setting the uri attribute is what lets SaveConfigurationMap pick up this
                // relationship on the next save.
                relationship.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
            }


            // A stored hidden table or marked column that no longer exists in the schema is
            // skipped, so the next save drops it.
            foreach (string tableName in _connection.Tables)
            {
                Topic topic = GetTopic(tableName, _document.CentralTopic, DatabaseLinker.UriConfigurationTable);
                if (topic == null) continue;
                topic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationTable);
                // The flag is stored as the string "True", but the save step only checks that the
                // attribute exists.
                topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTableHidden, true.ToString());
            }

            foreach (Column column in _connection.Columns)
            {
                Topic topic = GetTopic(column.columnName, GetTopic(column.tableName, _document.CentralTopic, DatabaseLinker.UriConfigurationTable), DatabaseLinker.UriConfigurationColumn);
                if (topic == null) continue;
                // A column may be both a title column and a basic column; each role adds its own
                // control strip and attribute.
                if (column.header)
                {
                    topic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);
                    topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumnText, true.ToString());
                }
                if (column.basic)
                {
                    topic.AddControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);
                    topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeColumnBasic, true.ToString());
                }
            }
            // Saved under the same base name as the connection file, with the configuration map
            // extension.
            _application.ActiveDocument.SaveAs(Elnerex.Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + _connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConfigurationMap, false);
            // Refreshes the bar once the map is filled; the invalid branch does the same before
            // returning.
            documentBar.UpdateData();
        }

        public void Dispose()
        {
            // The control is disposed first; the host bar is deleted and released only if the
            // transaction handler added it.
            documentBar.Dispose();
            documentBar = null;

            if (_documentBar != null)
            {
                _documentBar.Delete();
                Elnerex.Utility.Release(_documentBar);
            }
            
            Elnerex.Utility.Release(_document);
            System.GC.SuppressFinalize(this);
        }
    }
}
