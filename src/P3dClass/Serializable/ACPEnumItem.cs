/*
 * Holds one enumeration "Item" element, with the "value" attribute in EnumValue and the element
 * text in EnumDes.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    [XmlType("Item")]
    public class PnP3dACPItem
    {
        [XmlAttribute("value")]
        public string EnumValue;

        [XmlText]
        public string EnumDes;

        public PnP3dACPItem()
        {
            this.EnumValue = "";
            this.EnumDes = "";
        }

        public PnP3dACPItem(String value, String description)
        {
            this.EnumValue = value;
            this.EnumDes = description;
        }
    }
}
