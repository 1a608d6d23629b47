/*
 * One allowed value of an enumerated property, read from XML with GlobalName and LocalName
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    public class P3dEnumValue
    {
        [XmlAttribute]
        public string GlobalName;

        [XmlAttribute]
        public string LocalName;

        public P3dEnumValue()
        {
            this.GlobalName = "";
            this.LocalName = "";
        }
    }
}
