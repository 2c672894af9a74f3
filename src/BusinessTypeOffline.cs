using System;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    // - Elnerex MindManager - BusinessTypeOffline

    internal partial class BusinessTypeOffline : BusinessType, IDisposable
    {
        #region CONSTRUCTORS
        /// <summary>
        /// constructor
        /// </summary>
        public BusinessTypeOffline() : base() { }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="topic">the topic onwhich the businesstype apply</param>
        public BusinessTypeOffline(Topic topic)
        {
            CreateBusinessType(topic);
        }
        #endregion

        #region PUBLIC MEMBER METHODS
        /// <summary>
        /// Registers the offline type of the topic's connection and property layout, as the
        /// identifier types are keyed; a topic already offline names its own. A newly registered
        /// type takes its properties from the topic's current ones.
        /// </summary>
        /// <param name="topic">the topic that goes offline</param>
        public void CreateBusinessType(Topic topic)
        {
            string connectionUri = Utility.GetAttributeValue(topic, DatabaseLinker.AttributeConnectionUri);
            string uri = topic.BusinessTopic.BusinessTypeUri;
            if (!uri.Contains(DatabaseLinker.UriBusinessTypeOffline))
            {
                string properties = string.Empty;
                foreach (CustomProperty cp in topic.DataContainer.CustomProperties.CustomPropertyCollection)
                {
                    properties += cp.Uri + (cp.Basic ? "/Basic/" : "/") + cp.CustomPropertyFormat.FormatType + "/";
                }
                uri = DatabaseLinker.UriBusinessTypeOffline + "." + connectionUri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + "." + Utility.CreateHash(properties);
            }
            RegisterBusinessType(uri, connectionUri, _application.GetPath(MmDirectory.mmDirectoryApplication) + DatabaseLinker.ImagePathBusinessTypeOffline);

            if (_isCreated)
            {
                _businessType.ToolTip = Properties.Resources.BusinessTypeOfflineToolTip;
                AddAttributes(topic);
            }
        }
        #endregion

        #region EVENT HANDLERS
        /// <summary>
        /// An offline topic keeps its last stored data as properties from AttributeData, but all
        /// control strips are removed because it no longer has a live record.
        /// </summary>
        protected override void _businessType_BusinessTopicAdded(Document pDocument, Topic pTopic)
        {
            /************first make a copy of topic attributes {DatabaseLinker} *******/

            //{DatabaseLinker} Data
            SetAttributes(pTopic, Utility.GetTable(pTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData)));

            //remove all control strips
            ControlStrips.RemoveAllControlStrips(pTopic);
        }
        #endregion

        /// <summary>
        /// Always reports true for this type.
        /// </summary>
        protected override void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            pCanShowBasicOrAllProperties = true;
        }
    }
}
