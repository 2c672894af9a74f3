/*
 * Describes one table column as an XML-serializable record: the table and column names are stored
 * with two flags, header and basic, and Clone returns an independent field-by-field copy.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace DatabaseLinker
{
    [Serializable]
    public class Column : ICloneable
    {
        [XmlAttribute]
        public string tableName;
        [XmlAttribute]
        public string columnName;
        [XmlAttribute]
        public bool header;
        [XmlAttribute]
        public bool basic;

        public Column()
        {
        }

        /// <summary>
        /// Copies all four fields into a new Column; the strings are immutable, so changing either
        /// object later does not affect the other.
        /// </summary>
        public object Clone()
        {
            Column column = new Column();

            column.tableName = this.tableName;
            column.columnName = this.columnName;
            column.header = this.header;
            column.basic = this.basic;

            return column;
        }
    }
}
