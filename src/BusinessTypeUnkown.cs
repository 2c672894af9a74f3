/*
 * Represents a linked topic whose data source type is unknown. It registers a business type with a
 * fixed image, tooltip and disabled UI parts. It then adds attributes and relations, taken either
 * from attributes stored on an existing topic or from a query result table. Refresh and editor
 * submission do nothing, so topics of this type keep the data they got when created or added. When
 * a business topic is added, its relations, its attributes from the stored data and a relation
 * control strip are applied. The inherited _isCreated flag decides whether the tooltip, mask,
 * attributes and relations are set.
 */
using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    class BusinessTypeUnkown : BusinessTypeTopic, IDisposable
    {
        #region constructors -------------------------------------------------------------------
        public BusinessTypeUnkown()
        {

        }

        /// <summary>
        /// Rebuilds the type from the connection URI and table name stored as add-in attributes on
        /// an existing topic.
        /// </summary>
        public BusinessTypeUnkown(Topic topic)
        {
            CreateBusinessType(topic);

        }

        /// <summary>
        /// Builds the type from a query result table, the connection it came from and the chosen
        /// columns.
        /// </summary>
        public BusinessTypeUnkown(String uri, System.Data.DataTable results, Connection connection, System.Data.DataColumn[] columns, Boolean includeConfig)
        {
            CreateBusinessType(uri, results, connection, columns, includeConfig);
        }
        #endregion -------------------------------------------------------------------------------

        #region private methods implement abstract class BusinessType ------------------------------
        private void RegisterBusinessType(String uri, String connectionUri)
        {
            // Registration goes through the base class with the unknown-type image from the host's
            // business type image directory. The tooltip and mask below are set only if _isCreated
            // is true after this call.
            base.RegisterBusinessType(uri,
                                      connectionUri,
                                      _application.GetPath(MmDirectory.mmDirectoryBusinessTypeImages) + DatabaseLinker.ImagePathBusinessTypeUnknown);

            if (_isCreated == true)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeUnknownToolTip;
                // Adds the actual-size and subtask flags to the mask already on the business type,
                // so earlier flags stay in place.
                _businessType.DisableUiMask = _businessType.DisableUiMask + (int)MmUiMaskFlag.mmNewBtUiMaskTtActualSize + (int)MmUiMaskFlag.mmNewBtUiMaskSubTasks;
            }
        }
        #endregion -------------------------------------------------------------------------------

            #region public methods -------------------------------------------------------------------
        public void CreateBusinessType(Topic topic)
        {
            RegisterBusinessType(topic.BusinessTopic.BusinessTypeUri,
                                 topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));

            // The table name is read before the _isCreated check, so it is set even when
            // attributes and relations are skipped.
            _tableName = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);

            if (_isCreated == true)
            {
                AddAttributes(topic);
                AddRealtions();
            }
            // Runs whatever _isCreated is, so the topic always gets its relation control strip.
            AddRelationControlStrip(topic);
        }

       /// <summary>
       /// Works like the topic overload, but the table name comes from results.TableName and no
       /// control strip is added.
       /// </summary>
       public void CreateBusinessType(String uri, System.Data.DataTable results, Connection connection, System.Data.DataColumn[] columms, Boolean includeConfig)
        {
            RegisterBusinessType(uri, connection.uri);
            _tableName = results.TableName;

            if (_isCreated == true)
            {
                AddAttributes(results, columms, connection, includeConfig);
                AddRealtions();
            }
        }
        #endregion -------------------------------------------------------------------------------

        #region private callback methods for BusinessType ----------------------------------------
        protected override void _businessType_Refresh(Elnerex.MindManager.Interop.Document pDocument, Topic pTopic)
        {
            // BusinessTypeUnknown can not be updated so do nothing
        }

        protected override void _businessType_BusinessTopicAdded(Elnerex.MindManager.Interop.Document pDocument, Topic pTopic)
        {
            SetRelation(pTopic);
            // The topic's stored data attribute is turned into a table by Utility.GetTable, and
            // those values are written back onto the new topic.
            SetAttributes(pTopic, Utility.GetTable((pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData))));
            AddRelationControlStrip(pTopic);
        }

        protected override void _dataContainerDefinition_SubmitEditor(Topic pTopic)
        {
            // BusinessTypeUnknown can not be updated so do nothing
        }
        #endregion -------------------------------------------------------------------------------

        #region interface IDisponse -------------------------------------------------------------
        public override void Dispose()
        {
            base.Dispose();
        }
        #endregion -------------------------------------------------------------------------------
    }
}
