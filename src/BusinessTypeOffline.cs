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
        private void _customPropertiesDefinition_CanShowBasicOrAllProperties(out bool pCanShowBasicOrAllProperties)
        {
            pCanShowBasicOrAllProperties = true;
        }
    }
}
