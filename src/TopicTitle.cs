using System;
using System.Xml;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    /// <summary>
    /// The title template of a table's topics, e.g. "[Id]: [Name]". All fields are written as XML
    /// attributes.
    /// </summary>
    [Serializable]
    public class TopicTitle : ICloneable
    {
        [XmlAttribute]
        public string tableName;
        [XmlAttribute]
        public string value;

        public TopicTitle()
        {
        }

        public TopicTitle(string tableName, string value)
        {
            this.tableName = tableName;
            this.value = value;
        }

        /// <summary>
        /// Copies each field. Both fields are strings, so the copy shares nothing that can change.
        /// </summary>
        public object Clone()
        {
            TopicTitle topicTitle = new TopicTitle();

            topicTitle.tableName = this.tableName;
            topicTitle.value = this.value;

            return topicTitle;
        }
    }
}
