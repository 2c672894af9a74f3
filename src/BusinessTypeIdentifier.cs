using System;
using System.Collections.Generic;
using Elnerex;
using Elnerex.MindManager.Interop;
using System.Data;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    // - Elnerex MindManager - BusinessTypeIdentifier

    internal class BusinessTypeIdentifier : BusinessTypeTopic, IDisposable
    {
        #region CONSTRUCTORS
        public BusinessTypeIdentifier() : base() { }
        
        /// <summary>
        /// constructor for creating a BusinessTypeIdentifier businesstype out of an existing topic
        /// </summary>
        /// <param name="topic">the topic to be converted</param>
        public BusinessTypeIdentifier(Topic topic)
        {
            // The type is registered from the topic's own attributes first, then the topic's
            // connection is checked.
            CreateBusinessType(topic);
            BusinessType.CheckConnection(topic, false);
        }

        /// <summary>
        /// constructor for creating a BusinessTypeIdentifier businesstype out of a data table with an existing schema
        /// </summary>
        /// <param name="uri">the businesstype uri</param>
        /// <param name="results">the data</param>
        /// <param name="connection">the connection of the data</param>
        /// <param name="columns">the columns to be added</param>
        /// <param name="includeConfig">whether the configuration is included</param>
        public BusinessTypeIdentifier(string uri, DataTable results, Connection connection, DataColumn[] columns, bool includeConfig)
        {
            CreateBusinessType(uri, results, connection, columns, includeConfig);
        }
        #endregion


        #region PRIVATE MEMBER METHODS

        
        /// <summary>
        /// The icon comes from the application directory. The tooltip is set only when registration
        /// reports a newly created type through _isCreated.
        /// </summary>
        private void RegisterBusinessType(string uri, string connectionUri)
        {
            base.RegisterBusinessType(uri, connectionUri, _application.GetPath(MmDirectory.mmDirectoryApplication) + DatabaseLinker.ImagePathBusinessTypeIdentifier);

            if(_isCreated)
                _businessType.ToolTip = Resources.BusinessTypeIdentifierToolTip;
        }


        /// <summary>
        /// creates a new businesstype, with the same schema and the data out of an existing node, any existing businesstype will be removed
        /// </summary>
        /// <param name="topic">the node with the businesstype</param>
        public void CreateBusinessType(Topic topic)
        {         
            // The business type uri comes from the topic, the connection uri and table name from
            // its DatabaseLinker attributes.
            RegisterBusinessType(topic.BusinessTopic.BusinessTypeUri, topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            _tableName = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);

            // Attributes and relations are added only for a newly created type; the relation
            // control strip is added for this topic every time.
            if (_isCreated)
            {
                AddAttributes(topic);
                AddRealtions();
            }

            AddRelationControlStrip(topic);
        }

        /// <summary>
        /// creates a new businesstype for the specifed schema and data
        /// </summary>
        /// <param name="uri">the businesstype uri</param>
        /// <param name="results">the data</param>
        public void CreateBusinessType(string uri, DataTable results, Connection connection, DataColumn[] columms, bool includeConfig)
        {
            RegisterBusinessType(uri, connection.uri);
            _tableName = results.TableName;

            if (_isCreated)
            {
                AddAttributes(results, columms, connection, includeConfig);
                AddRealtions();
            }
        }
        #endregion


        #region EVENT HANDLERS
        /// <summary>
        /// The Refresh event of the businesstype
        /// </summary>
        /// <param name="pDocument">the current mindmanager document object</param>
        /// <param name="pTopic">the current topic object</param>
        protected override void _businessType_Refresh(Document pDocument, Topic pTopic)
        {                   
            // Refresh reloads the record described by the table stored in AttributeData. An error
            // result leaves the topic unchanged; an empty result converts the topic to the offline
            // type.
            Connection connection = Connection.GetConnection(this._connectionUri);

            if (!BusinessType.CheckConnection(pTopic, true))
            {
                return;
            }

            SchemaType schemaType = SchemaType.GetSchemaType(connection.type);
            DataObject dataObject = new DataObject(connection, schemaType, Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));

            //check if primary key is not changed
            DataTable results = DataLayer.Select(dataObject);

            // DataLayer marks a failed select with this namespace on the returned table; the topic
            // keeps its current data.
            if (results.Namespace == "uri:elnerex.dblinker.error")
            {
                return;
            }

            //if primary key is changed, convert to offline businesstype
            if (results.Rows.Count == 0)
            {
                // The strip is removed by the current type uri before the topic is switched,
                // because afterwards that uri no longer points at this type.
                ControlStrips.RemoveControlStrip(pTopic, pTopic.BusinessTopic.BusinessTypeUri);
                BusinessTypeOffline businessType = new BusinessTypeOffline();
                businessType.CreateBusinessType(pTopic);
                // Both the topic's business type uri and the stored AttributeBusinessTypeUri must
                // point to the offline type.
                pTopic.BusinessTopic.BusinessTypeUri = businessType.Uri;
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, businessType.Uri);
                ControlStrips.RemoveAllControlStrips(pTopic);
                return;
            }

            // Relation first, then the fresh values, then the strip that depends on them.
            SetRelation(pTopic);
            SetAttributes(pTopic, results);
            AddRelationControlStrip(pTopic);
        }

        /// <summary>
        /// The BusinessTopicAdded event of the businesstype
        /// </summary>
        /// <param name="pDocument">the current mindmanager document object</param>
        /// <param name="pTopic">the current topic object</param>
        protected override void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            // AttributeExists marks a topic that has already been filled. Only on the first
            // addition is it set to "True" and the properties filled from the stored table.
            SetRelation(pTopic);
           
            //The reference not exists and the checkbox should be set       
            if (!pTopic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeExists))
            {
                //update attribute
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeExists, true.ToString());

                SetAttributes(pTopic, Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));
            }
            
            AddRelationControlStrip(pTopic);
        }

        /// <summary>
        /// The SubmitEditor event of the businesstype
        /// </summary>
        protected override void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
            Connection connection = Connection.GetConnection(_connectionUri);
            SchemaType schemaType = SchemaType.GetSchemaType(connection.type);

            DataObject dataObject = new DataObject(connection, schemaType);
            DataTable currentTable = Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
            // Clone copies the schema only, so modifiedTable starts with no rows.
            DataTable modifiedTable = currentTable.Clone();
            
            // The key columns are copied and PrimaryKey cleared first, because a DataTable column
            // that belongs to the primary key cannot be removed.
            DataColumn[] primeryKeys = (DataColumn[])modifiedTable.PrimaryKey.Clone();
            modifiedTable.PrimaryKey = null;


            foreach (DataColumn dataColumn in primeryKeys)
            {
                modifiedTable.Columns.Remove(dataColumn.ColumnName);
            }

            foreach (DataColumn dataColumn in currentTable.Columns)
            {
                //remove byte arrays, exaple is images and sounds in database
                if (dataColumn.DataType == typeof(byte[]) || dataColumn.DataType == typeof(Byte) || dataColumn.DataType == typeof(SByte))
                {
                    modifiedTable.Columns.Remove(dataColumn.ColumnName);
                }
            }

            foreach (CustomProperty customProperty in pTopic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                // Precondition: row 0 of the stored table is the record, and each custom property
                // Uri names one of its columns. Properties whose text equals the stored value drop
                // their column, so only edited columns remain.
                if (customProperty.Value.ToString() == currentTable.Rows[0][customProperty.Uri].ToString())
                {
                    modifiedTable.Columns.Remove(customProperty.Uri);
                }
            }

            // With no edited columns nothing is stored or sent to the database.
            if (modifiedTable.Columns.Count > 0)
            {
                //remove primary keys
                for (int i = 0; i < modifiedTable.Columns.Count; i++)
                {
                    if (Utility.IsPrimaryKey(modifiedTable.Columns[i].ColumnName, currentTable))
                    {
                        // i is decremented because removing a column shifts the next one into
                        // index i. For example, removing index 2 of 5 moves old index 3 to 2, and
                        // it is checked on the next pass.
                        modifiedTable.Columns.Remove(modifiedTable.Columns[i--].ColumnName);	
                    }
                }
                
                // Values are collected in modifiedTable's column order, because Rows.Add maps the
                // array to columns by position.
                object[] objects = new object[modifiedTable.Columns.Count];
                int count = 0;
                foreach (DataColumn dataColumn in modifiedTable.Columns)
                {
                    objects[count++] = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(dataColumn.ColumnName);

                    // The editor supplies a date-time for TimeSpan columns; only hour, minute and
                    // second are kept, so 14:30:05 on any date becomes 14:30:05.
                    if (dataColumn.DataType == typeof(TimeSpan))
                    {
                        DateTime dateTime = Convert.ToDateTime(pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(dataColumn.ColumnName));
                        currentTable.Rows[0][dataColumn.ColumnName] = new TimeSpan(dateTime.Hour, dateTime.Minute, dateTime.Second);
                        objects[count - 1] = currentTable.Rows[0][dataColumn.ColumnName];
                    }
                    else 
                    {
                        currentTable.Rows[0][dataColumn.ColumnName] = pTopic.DataContainer.CustomProperties.GetCustomPropertyValue(dataColumn.ColumnName);
                    }               
                }
             
                modifiedTable.Rows.Add(objects);
                dataObject.CurrentTable = currentTable;
                dataObject.ModifiedTable = modifiedTable;

                // The edited current row is stored with its schema, so the topic's saved table
                // keeps its column types for the next refresh or edit.
                System.IO.StringWriter stringWriter = new System.IO.StringWriter();
                currentTable.WriteXml(stringWriter, XmlWriteMode.WriteSchema);
                pTopic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeData, stringWriter.ToString());

                // The database update runs after the topic attribute has been rewritten.
                DataLayer.Update(dataObject);
            }
            
        }
        #endregion

        #region DISPOSE PATTERN
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion
    }
}
