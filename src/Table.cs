/*
 * XML-serialized table reference: the database as an attribute, the name as element text.
 */
using System;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    // - DatabaseLinker - Table

    [Serializable]
    public class Table
    {
        #region ATTRIBUTES
        [XmlAttribute]
        public string database;
        
        [XmlText]
        public string name; 
        #endregion
    }
}
