/*
 * Holds one relation between two tables as six string fields, each written as an XML attribute
 * when serialized, and gives field-by-field copies of it.
 */
#region Using Directives
using System;
using System.Xml.Serialization;
#endregion

namespace DatabaseLinker
{
    [Serializable]
    public class Relation : ICloneable
    {
        #region public fields --------------------------------------------------------------------
        [XmlAttribute()]
        public String uri;
        [XmlAttribute()]
        public String relationName;
        [XmlAttribute()]
        public String primaryTable;
        [XmlAttribute()]
        public String foreignTable;
        [XmlAttribute()]
        public String primaryKey;
        [XmlAttribute()]
        public String foreignKey;
        #endregion -------------------------------------------------------------------------------
        
        #region constructors ---------------------------------------------------------------------
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; it creates the instance through
        /// this one before it sets the attributes.
        /// </summary>
        public Relation()
        {
        }

        #endregion -------------------------------------------------------------------------------

        #region public methods -------------------------------------------------------------------

        /// <summary>
        /// Controls that show items by ToString list the relation by its name. A relation without a
        /// name gives null.
        /// </summary>
        public override string ToString()
        {
            return relationName;
        }
        #endregion -------------------------------------------------------------------------------

        #region interface ICloneable methods -----------------------------------------------------
        /// <summary>
        /// Every field is a string, so copying the references gives a copy that shares nothing that
        /// can change. The uri is copied as well, so the clone keeps the original's uri.
        /// </summary>
        public object Clone()
        {
            Relation relation = new Relation();
            relation.uri            = this.uri;
            relation.relationName   = this.relationName;
            relation.primaryTable   = this.primaryTable;
            relation.foreignTable   = this.foreignTable;
            relation.primaryKey     = this.primaryKey;
            relation.foreignKey     = this.foreignKey;
	        return relation;
        }
        #endregion -------------------------------------------------------------------------------
    }
}
