/*
 * Maps the rows of a database relation onto subtopics of a relation topic. Adding the topic stores
 * its paging and search values as attributes and triggers a refresh, and editing them in the
 * property editor triggers another. A refresh reads one page of related rows for the parent row
 * stored on the topic into the shared _results table and filters its view by the search words.
 * Then, inside a document transaction, it matches each visible row to an existing subtopic by key
 * or by full content and marks it read, out of date, new or orphaned. Each subtopic carries its
 * row as serialized XML, which later refreshes compare against.
 */
using System;
using Elnerex.MindManager.Interop;
using System.Data;
using System.IO;
using Elnerex;
using static DatabaseLinker.DatabaseLinker;


namespace DatabaseLinker
{
    /// <summary>
    /// Business type for relation topics; an instance holds the connection and the last result set
    /// between a refresh and the transaction that refresh starts.
    /// </summary>
    internal class BusinessTypeRelation : BusinessType, IDisposable
    {
        /// <summary>
        /// Start value written to a newly added relation topic.
        /// </summary>
        private const int __start = 1;
        /// <summary>
        /// Upper bound on the columns used for a row's title and for the row business type; fewer
        /// are used when the table has fewer qualifying columns.
        /// </summary>
        private const int __columns = 2;

        /// <summary>
        /// Set on construction and replaced on each refresh from the topic's connection attribute;
        /// null when the connection uri is unknown, which also leaves _schemaType null.
        /// </summary>
        private Connection _connection = null;
        private SchemaType _schemaType;
        /// <summary>
        /// Result of the latest refresh; its DefaultView, filtered by ApplyRowFilter, decides which
        /// rows transaction_Execute turns into subtopics, so it must be filled before that handler
        /// runs.
        /// </summary>
        private DataTable _results = null;

        /// <summary>
        /// Builds the type from the business type uri and connection uri stored on an existing
        /// topic, then checks that topic's connection.
        /// </summary>
        public BusinessTypeRelation(Topic topic)
        {
            CreateBusinessType(topic.BusinessTopic.BusinessTypeUri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri));
            CheckConnection(topic, false);
        }

        /// <summary>
        /// Builds the type directly from a business type uri and a connection uri, with no topic to
        /// check.
        /// </summary>
        public BusinessTypeRelation(String uri, String connectionUri)
        {
            CreateBusinessType(uri, connectionUri);
        }

        /// <summary>
        /// Registers the relation type with the custom properties Start, Count and Search that a
        /// relation topic pages and filters its related rows by.
        /// </summary>
        private void CreateBusinessType(String uri, String connectionUri)
        {
            RegisterBusinessType(uri, connectionUri, _application.GetPath(MmDirectory.mmDirectoryApplication) + ImagePathBusinessTypeRelation);
            _connection = Connection.GetConnection(connectionUri);
            _schemaType = _connection == null ? null : SchemaType.GetSchemaType(_connection.type);

            // The Start, Count and Search properties are added only when _isCreated is set; their
            // type names come from typeof(...).ToString(), for example System.Int32.
            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeRelationToolTip;
                AddAttribute(AttributeStart, AttributeStart, true, typeof(int).ToString());
                AddAttribute(AttributeCount, AttributeCount, true, typeof(int).ToString());
                AddAttribute(AttributeSearch, AttributeSearch, true, typeof(String).ToString());
            }
        }

        /// <summary>
        /// Reads the rows related to the parent row kept on the relation topic, a page of Count
        /// rows from Start, keys and filters them by Search, and lays them out as subtopics.
        /// </summary>
        protected override void _businessType_Refresh(Document pDocument, Topic pTopic)
        {
            // Stops without touching any subtopic when the connection check fails.
            if (!CheckConnection(pTopic, true))
            {
                return;
            }

            // Connection and schema type are re-read from this topic's attributes, so the fields
            // match the topic being refreshed rather than the one the instance was built with.
            _connection = Connection.GetConnection(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri));
            _schemaType = SchemaType.GetSchemaType(_connection.type);
            String relationUri = pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeRelationUri);

            DataObject dataObject = new DataObject(_connection, _schemaType);
            dataObject.ParentTable = Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));
            // Strips the prefix from the relation uri: with a connection uri of UriConnection +
            // "." + C and a relation uri of UriCommandRelation + "." + C + "." + R, only R is
            // passed to GetRelation.
            dataObject.Relation = _connection.GetRelation(relationUri.Replace(UriCommandRelation + "." + _connection.uri.Replace(UriConnection + ".", String.Empty) + ".", String.Empty));
            // Start and Limit come from the attribute copies, which SubmitEditor keeps in step
            // with the edited custom properties; Convert.ToInt32 throws FormatException on a
            // non-numeric value.
            dataObject.Start = Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeStart));
            dataObject.Limit = Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeCount));

            _results = DataLayer.SelectRelation(dataObject);
            // The table is named after the foreign table because GetVisibleColumns looks up that
            // table's header columns by this name.
            _results.TableName = dataObject.Relation.foreignTable;
            _results.SetPrimaryKeys(_connection, _schemaType);
            // Filtering runs before the transaction, so transaction_Execute sees only the matching
            // rows in the view.
            ApplyRowFilter(_results, pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeSearch));

            // Subtopic changes happen inside a document transaction; transaction_Execute reads
            // _results and the selection's primary topic, so it depends on the state set just
            // above.
            Transaction transaction = pDocument.NewTransaction(Properties.Resources.TransactionRefresh);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_Execute);
            transaction.Start();
        }

        /// <summary>
        /// True only when both key arrays have the same length and, position by position, the same
        /// column string and data type. Keys listed in a different order therefore count as
        /// different, and two empty arrays count as equal.
        /// </summary>
        private Boolean CheckPrimaryKeys(DataColumn[] parentPk, DataColumn[] currentPk)
        {
            if (currentPk.Length == parentPk.Length)
            {
                for (int i = 0; i < currentPk.Length; i++)
                {
                    if (currentPk[i].ToString() != parentPk[i].ToString() || currentPk[i].DataType.ToString() != parentPk[i].DataType.ToString()) return (false);
                }
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Builds the title attribute for a row topic. It uses the configured topic title when the
        /// connection defines header columns for the table. Otherwise it takes up to __columns
        /// bracketed names of non-key, non-byte columns in table order: Id (key), Name, Photo
        /// (Byte[]), City gives "[Name] [City]".
        /// </summary>
        private String GetVisibleColumns()
        {
            String title = String.Empty;
            if (_connection.ContainsHeaderColumns(_results.TableName))
            {
                title = _connection.GetTopicTitle(_results.TableName);
            }
            else
            {
                int i = 0;
                foreach (DataColumn column in _results.Columns)
                {
                    if (i < __columns && !Utility.IsPrimaryKey(column.ColumnName, _results) && column.DataType != typeof(SByte) && column.DataType != typeof(Byte[]) && column.DataType != typeof(Byte))
                    {
                        title += "[" + column.ColumnName + "] ";
                        i++;
                    }
                    if (i == __columns) break;
                }
                // Drops the trailing space; with no column qualified the title stays empty.
                if (title.Length > 0) title = title.Remove(title.Length - 1);
            }
            return (title);
        }

        /// <summary>
        /// Recomputes the relation control strip on a topic. All strips are removed first, and one
        /// is added back only when the connection knows a two-way relation for the topic's table
        /// and the parent topic points at the same connection, server, database and table. Matching
        /// primary keys give the strong strip; otherwise the topic gets the potential one.
        /// </summary>
        private void SetRelation(Topic topic)
        {
            String connectionUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri);
            Connection connection = Connection.GetConnection(connectionUri);
            ControlStrips.RemoveAllControlStrips(topic);
            if (connection != null && connection.ContainsRelationBothWays(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeTable)))
            {
                // Get values from topic
                String currentConnectionUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri);
                String currentServer = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeServer);
                String currentDatabase = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeDatabase);
                String currentTable = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeTable);
                DataTable currentResults = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));

                // A parent without this attribute namespace leaves the topic with no strip at all.
                if (topic.ParentTopic != null && topic.ParentTopic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                {
                    // Get values from parent topic
                    String parentConnectionUri = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri);
                    String parentServer = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeServer);
                    String parentDatabase = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeDatabase);
                    String parentTable = topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeTable);
                    DataTable parentResults = Utility.GetTable(topic.ParentTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));

                    // Set strong or potential relation
                    if (parentConnectionUri == currentConnectionUri && parentServer == currentServer && parentDatabase == currentDatabase && parentTable == currentTable)
                    {
                        if (CheckPrimaryKeys(parentResults.PrimaryKey, currentResults.PrimaryKey))
                        {
                            topic.AddControlStripType(UriControlStripRelationStrong);
                        }
                        else
                        {
                            topic.AddControlStripType(UriControlStripRelationPotential);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes the single row together with the schema of _results as XML using WriteSchema,
        /// so column types survive. The stored data, parent guid and table let Check, CheckPK and
        /// CheckData find and compare this subtopic on the next refresh. The row is copied through
        /// ItemArray because a DataRow cannot belong to two tables.
        /// </summary>
        private Topic CreateNewTopic(Topic parentTopic, DataRow row, String uri, String table)
        {
            DataSet dataSet = new DataSet();
            StringWriter sw = new StringWriter();
            dataSet.Tables.Add(_results.Clone());
            dataSet.Tables[0].Rows.Add(row.ItemArray);
            dataSet.WriteXml(sw, XmlWriteMode.WriteSchema);

            Topic topic = parentTopic.AddSubTopic(table);
            CustomAttributes attributes = topic.GetAttributes(DatabaseLinker.Uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeConnectionUri, _connection.uri);
            attributes.SetAttributeValue(DatabaseLinker.AttributeServer, _connection.server);
            attributes.SetAttributeValue(DatabaseLinker.AttributeDatabase, _connection.database);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTable, table);
            attributes.SetAttributeValue(DatabaseLinker.AttributeTitle, GetVisibleColumns());
            
            attributes.SetAttributeValue(DatabaseLinker.AttributeData, sw.ToString());
            attributes.SetAttributeValue(DatabaseLinker.AttributeParentGuid, parentTopic.Guid);
            topic.BusinessTopic.BusinessTypeUri = uri;
            return (topic);
        }

        /// <summary>
        /// Compares the duplicate count stored on a row topic with a freshly computed one as
        /// strings; stored "2" and count 3 gives false. On the relation topic itself, the same
        /// attribute holds the page size instead.
        /// </summary>
        private Boolean CheckCount(Topic topic, int count)
        {
            String topicCount = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeCount);
            if (topicCount == count.ToString())
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// True when every column of the row stored on the topic has the same string value in the
        /// given row of the filtered view. The comparison walks the stored table's columns, so each
        /// of them must exist in _results.
        /// </summary>
        private Boolean CheckData(Topic topic, DataTable table, int row)
        {
            DataTable topicResults = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));
            for (int c = 0; c < topicResults.Columns.Count; c++)
            {
                if (topicResults.Rows[0][topicResults.Columns[c].ColumnName].ToString() != _results.DefaultView[row].Row[topicResults.Columns[c].ColumnName].ToString())
                {
                    return (false);
                }
            }
            return (true);
        }

        /// <summary>
        /// Finds this topic's subtopic whose stored row has the same primary key values, compared
        /// as strings, as view row row. Only subtopics whose parent guid is this topic are
        /// considered, and the first match wins.
        /// </summary>
        private Topic CheckPK(Topic topic, DataTable table, int row)
        {
            foreach (Topic sub in topic.AllSubTopics)
            {
                if (sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeParentGuid) == topic.Guid)
                {
                    DataTable subTopicResults = Utility.GetTable(sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));
                    bool isEqual = true;
                    for (int c = 0; c < table.PrimaryKey.Length; c++)
                    {
                        if (subTopicResults.Rows[0][table.PrimaryKey[c].ColumnName].ToString() != _results.DefaultView[row].Row[table.PrimaryKey[c].ColumnName].ToString())
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        return (sub);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Key-less counterpart of CheckPK that matches on every column. It pairs the stored
        /// table's columns with table.Columns by index, so both need the same column order.
        /// Identical rows all match the same first subtopic.
        /// </summary>
        private Topic Check(Topic topic, DataTable table, int row)
        {
            foreach (Topic sub in topic.AllSubTopics)
            {
                if (sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeParentGuid) == topic.Guid)
                {
                    DataTable subTopicResults = Utility.GetTable(sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeData));
                    bool isEqual = true;
                    for (int c = 0; c < subTopicResults.Columns.Count; c++)
                    {
                        if (subTopicResults.Rows[0][table.Columns[c].ColumnName].ToString() != _results.DefaultView[row].Row[table.Columns[c].ColumnName].ToString())
                        {
                            isEqual = false;
                            break;
                        }
                    }
                    if (isEqual)
                    {
                        return (sub);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Counts the rows of the whole table, not just the filtered view, whose every column
        /// equals view row row as a string. The row counts itself, so a unique row gives 1, and
        /// three identical rows give 3 for each of them.
        /// </summary>
        private int GetCount(DataTable results, int row)
        {
            int equalCount = 0;
            foreach (DataRow otherRow in results.Rows)
            {
                bool isEqual = true;
                for (int i = 0; i < results.Columns.Count; i++)
                {
                    // row is a DefaultView index, as the callers pass it.
                    if (results.DefaultView[row].Row[results.Columns[i].ColumnName].ToString() != otherRow[results.Columns[i].ColumnName].ToString())
                    {
                        isEqual = false;
                        break;
                    }
                }
                if (isEqual) equalCount++;
            }
            return (equalCount);
        }

        /// <summary>
        /// Leaves in results.DefaultView only the rows that contain every space-separated search
        /// word, case-insensitively, somewhere in a non-key, non-byte column. An empty search shows
        /// every row, and a word that matches nothing shows none. For example, "ann berlin" keeps a
        /// row with Name "Anna" and City "Berlin" but drops a row lacking "berlin". The final
        /// marking indexes _results rather than results, so both must be the same table.
        /// </summary>
        private void ApplyRowFilter(DataTable results, String searchTerm)
        {
            // Blende Zeilen aus
            results.DefaultView.RowStateFilter = DataViewRowState.None;
            // Resets every row to Unchanged and clears marks from a previous filter. This is
            // needed because SetModified is allowed only on Unchanged rows, and the view later
            // selects rows by their Modified state.
            results.AcceptChanges();

            // Erstelle Kopie von Tabelle
            DataTable copyOfResults = results.Copy();
            // Filtering works on a copy; this column records each row's index in results, so
            // matches can be mapped back after GetChanges drops rows.
            copyOfResults.Columns.Add("OriginalRowNumber", typeof(int));
            for (int i = 0; i < copyOfResults.Rows.Count; i++)
            {
                copyOfResults.Rows[i]["OriginalRowNumber"] = i;
            }
            // Without this, writing OriginalRowNumber would leave every copied row Modified, and
            // every row would pass the first word.
            copyOfResults.AcceptChanges();

            if (searchTerm != String.Empty)
            {
                // Filtere Zeilen
                String[] searchTerms = searchTerm.Split(' ');
                foreach (String search in searchTerms)
                {
                    if (search != String.Empty)
                    {
                        foreach (DataColumn column in results.Columns)
                        {
                            // Key and byte columns are never searched; these are the same columns
                            // GetVisibleColumns leaves out of titles.
                            if (!Utility.IsPrimaryKey(column.ColumnName, results) && column.DataType != typeof(SByte) && column.DataType != typeof(Byte[]) && column.DataType != typeof(Byte))
                            {
                                foreach (DataRow row in copyOfResults.Rows)
                                {
                                    // A row already matched for this word through an earlier
                                    // column is not tested again.
                                    if (row.RowState != DataRowState.Modified)
                                    {
                                        try
                                        {
                                            String value = row[column.ColumnName].ToString().ToLower();
                                            if (value.Contains(search.ToLower())) row.SetModified();
                                        }
                                        catch
                                        {

                                        }
                                    }
                                }
                            }
                        }
                        // Keeps only the rows this word matched, which makes the words combine as
                        // AND. A null result means no row matched, so the loop stops and the view
                        // ends up empty.
                        copyOfResults = copyOfResults.GetChanges(DataRowState.Modified);
                        if (copyOfResults == null)
                        {
                            break;
                        }
                        else
                        {
                            // Resets the surviving rows to Unchanged so the next word starts from
                            // a clean state.
                            copyOfResults.AcceptChanges();
                        }
                    }
                }
            }
        
            // Zeige Zeilen wieder an, welche den Suchkriterien entsprechen

            if (copyOfResults != null)
            {
                for (int i = 0; i < copyOfResults.Rows.Count; i++)
                {
                    // Marks the original rows that survived every word; with an empty search, all
                    // copied rows survive, so all are marked.
                    _results.Rows[Convert.ToInt32(copyOfResults.Rows[i]["OriginalRowNumber"])].SetModified();
                }
            }
            
            // ModifiedCurrent shows only the marked rows; from here on, DefaultView indices follow
            // this filtered order, which the row-matching methods rely on.
            results.DefaultView.RowStateFilter = DataViewRowState.ModifiedCurrent;
        }

        /// <summary>
        /// Picks up to __columns non-key columns of _results, in table order, for the row business
        /// type. The array shrinks when fewer exist, so one non-key column gives an array of length
        /// 1. Unlike GetVisibleColumns, byte columns are not skipped.
        /// </summary>
        private DataColumn[] CreateDataColumns()
        {
            DataColumn[] columns = new DataColumn[__columns];
            int c = 0;
            foreach (DataColumn column in _results.Columns)
            {
                if (!Utility.IsPrimaryKey(column.ColumnName, _results))
                {
                    columns[c++] = column;
                }
                if (c == __columns) break;
            }
            if (c < __columns) Array.Resize(ref columns, c);
            return (columns);
        }

        /// <summary>
        /// Runs when a relation topic is added. The control strip is always recomputed, but the
        /// paging defaults are set only once, guarded by AttributeExists, so a topic that already
        /// carries them keeps its Start, Count and Search.
        /// </summary>
        protected override void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            SetRelation(pTopic);

            if (!pTopic.GetAttributes(DatabaseLinker.Uri).HasAttribute(AttributeExists))
            {
                // Defaults are Start 1, Count from the component settings and an empty search.
                // They are read back and stored as string attributes, which the refresh and
                // SubmitEditor compare against.
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(AttributeStart, __start);
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(AttributeCount, Component.settings.CountShownRelationObjects);
                pTopic.DataContainer.CustomProperties.SetCustomPropertyValue(AttributeSearch, String.Empty);

                int count = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeCount).ToString());
                int start = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeStart).ToString());
                String search = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeSearch).ToString();

                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeCount, count.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeStart, start.ToString());
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeSearch, search);

                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeExists, true.ToString());

                // The refresh ends in _businessType_Refresh, which loads the first page.
                pTopic.BusinessTopic.Refresh();
            }
        }

        /// <summary>
        /// Applies edits from the property editor. The custom property values are compared with the
        /// stored attributes, and a refresh runs only when Count, Start or Search changed; changing
        /// Start from 1 to 11 copies it over and reloads.
        /// </summary>
        protected override void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
            if (CheckConnection(pTopic, true))
            {
                int count = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeCount).ToString());
                int start = Convert.ToInt32(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeStart).ToString());
                String search = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(AttributeSearch).ToString();

                int attributeCount = Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeCount));
                int attributeStart = Convert.ToInt32(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeStart));
                String attributeSearch = pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeSearch);

                if (count != attributeCount || start != attributeStart || search != attributeSearch)
                {
                    pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeCount, count.ToString());
                    pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeStart, start.ToString());
                    pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeSearch, search);

                    pTopic.BusinessTopic.Refresh();
                }
            }
        }

        /// <summary>
        /// Rebuilds the subtopics of the primary selected topic from the filtered view of _results.
        /// Each visible row is matched to an existing subtopic, by primary key when the table has
        /// one and otherwise by all columns, and gets the read, out of date or new variation.
        /// AttributePosition marks the subtopics claimed in this pass, so unclaimed ones can be
        /// flagged as orphans afterwards.
        /// </summary>
        private void transaction_Execute(Document pDocument)
        {
            // The topic comes from the selection rather than from the refresh call, so the
            // refreshed topic needs to be the primary selection.
            Topic topic = pDocument.Selection.PrimaryTopic;
            String relationUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeRelationUri);
            String connectionUri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeConnectionUri);
            Relation relation = _connection.GetRelation(relationUri.Replace(UriCommandRelation + "." + connectionUri.Replace(UriConnection + ".", String.Empty) + ".", String.Empty));
            DataColumn[] columns = CreateDataColumns();
            // All row subtopics share one business type built from the same columns, and it is
            // registered before any subtopic is created with it.
            String uri = CreateBusinessTypeUri(_connection, _results, columns, false);
            AddBusinessType(uri, _results, _connection, columns, true);
            // Without a key, identical rows collapse into one subtopic whose text carries the
            // number of copies in parentheses.
            if (_results.PrimaryKey.Length == 0)
            {
                for (int i = 0; i < _results.DefaultView.Count; i++)
                {
                    Topic sub = Check(topic, _results, i);
                    int count = GetCount(_results, i);
                    if (sub != null)
                    {
                        // A subtopic that already has a position was claimed by an identical
                        // earlier row in this pass, so only its position is updated.
                        if (!sub.GetAttributes(DatabaseLinker.Uri).HasAttribute(AttributePosition))
                        {
                            if (CheckCount(sub, count))
                            {
                                sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationRead;
                            }
                            else
                            {
                                sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationOutOfDate;
                                // Rewrites the copies suffix: a stored count of 2 and a count of 3
                                // turn "(2)" into "(3)", and a count of 1 removes the old suffix.
                                sub.Text = count == 1 ? sub.Text.Replace("(" + sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeCount) + ")", String.Empty) : sub.Text.Replace("(" + sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeCount) + ")", "(" + count.ToString() + ")");
                                sub.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeCount, count.ToString());
                            }
                        }
                    }
                    else
                    {
                        sub = CreateNewTopic(topic, _results.DefaultView[i].Row, uri, relation.foreignTable);
                        sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationNew;
                        sub.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeCount, count.ToString());
                        // A count of 1 adds no suffix, while a count of 3 gives "Name (3)".
                        sub.Text = count == 1 ? sub.Text : sub.Text + " (" + count.ToString() + ")";
                    }
                    sub.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributePosition, i.ToString());
                }
            }
            if (_results.PrimaryKey.Length != 0)
            {
                for (int i = 0; i < _results.DefaultView.Count; i++)
                {
                    Topic sub = CheckPK(topic, _results, i);
                    if (sub != null)
                    {
                        // A keyed row whose other values changed since the subtopic was written is
                        // marked out of date rather than replaced.
                        if (CheckData(sub, _results, i))
                        {
                            sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationRead;
                        }
                        else
                        {
                            sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationOutOfDate;
                        }
                    }
                    else
                    {
                        sub = CreateNewTopic(topic, _results.DefaultView[i].Row, uri, relation.foreignTable);
                        sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationNew;
                    }
                    sub.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributePosition, i.ToString());
                }
            }
            // Subtopics of this topic that no row claimed, because their row left the page, the
            // search result or the table, become orphans.
            foreach (Topic sub in topic.AllSubTopics)
            {
                if (sub.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(AttributeParentGuid) == topic.Guid && !sub.GetAttributes(DatabaseLinker.Uri).HasAttribute(AttributePosition))
                {
                    sub.BusinessTopic.BusinessTypeVariationUri = UriBusinessTypeVariationOrphan;
                }
            }
            // Position is only a per-pass marker; removing it from every subtopic lets the next
            // refresh start clean.
            foreach (Topic sub in topic.AllSubTopics)
            {
                sub.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(AttributePosition);
            }
        }

        protected override void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            pCanShowBasicOrAllProperties = false;
        }
    }
}
