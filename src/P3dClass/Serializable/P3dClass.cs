/*
 * Holds one class entry of the subtype XML file: BaseClass and ClassName attributes plus its
 * subtypes. getClassSubtypes matches entries on both names.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    public class P3dClass
    {
        [XmlAttribute]
        public String BaseClass;

        [XmlAttribute]
        public String ClassName;

        public List<P3dSubType> SubtypeList; 

        public P3dClass() 
        {
            this.BaseClass = "";
            this.ClassName = "";
            this.SubtypeList = new List<P3dSubType>();
        }

        /// <summary>
        /// True if any subtype's GlobalName equals the name exactly, case-sensitive. LocalName is
        /// ignored, and an empty list gives false.
        /// </summary>
        public bool containsSubtype(String subtypeName)
        {
            for (int i = 0; i < this.SubtypeList.Count; i++)
            {
                if (this.SubtypeList[i].GlobalName.Equals(subtypeName))
                    return true;
            }
            return false;

        }
    }
}
