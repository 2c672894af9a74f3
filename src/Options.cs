/*
 * Holds four settings serialized as XML attributes: start and end enclosing strings, a limit flag
 * and a parameter string.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable]
    public class Options
    {
        [XmlAttribute]
        public string encloseStart;
        [XmlAttribute]
        public string encloseEnd;
        [XmlAttribute]
        public bool limit;
        [XmlAttribute]
        public string parameter;
    }
}
