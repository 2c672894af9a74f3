/*
 * Describes one column condition, serialized as XML with the name, like flag and column name as
 * attributes and the value as element text. It also provides helpers that treat restrictions
 * sharing a column name as a group: CompareTo orders restrictions by column name, and
 * CheckRestriction tells where a restriction stands within its group.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace DatabaseLinker
{
    [Serializable]
    public class Restriction : IComparable
    {
        [XmlAttribute]
        public String name;
        [XmlAttribute]
        public Boolean like;
        [XmlAttribute]
        public String columnName;
        [XmlText]
        public String columnValue;

        public Restriction()
        {

        }

        /// <summary>
        /// For restrictions with columns A, B, A and position 2, the result is isMultiple true,
        /// isFirst false and isLast true; a column used only once gives false, true, true.
        /// </summary>
        public static void CheckRestriction(List<Restriction> restrictions, int position, out bool isMultiple, out bool isFirst, out bool isLast)
        {
            isMultiple = false;
            isFirst = true;
            isLast = true;
            for (int c = 0; c < restrictions.Count; c++)
            {
                if (c != position && restrictions[c].columnName == restrictions[position].columnName)
                {
                    isMultiple = true;
                }
                if (c < position && restrictions[c].columnName == restrictions[position].columnName)
                {
                    isFirst = false;
                }
                if (c > position && restrictions[c].columnName == restrictions[position].columnName)
                {
                    isLast = false;
                }
            }
        }

        /// <summary>
        /// Uses string CompareTo, which is a culture-sensitive order; any other object type throws
        /// ArgumentException.
        /// </summary>
        public Int32 CompareTo(Object obj)
        {
            if (obj is Restriction)
            {
                Restriction restriction = (Restriction)obj;
                return (this.columnName.CompareTo(restriction.columnName));
            }
            else
            {
                throw (new ArgumentException());
            }
        } 
    }
}
