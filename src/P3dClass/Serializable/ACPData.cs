/*
 * Holds one XML "Data" element, with its "id" attribute in id and its text in value.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    [XmlType("Data")]
    public class PnP3dACPData
    {
        [XmlAttribute("id")]
        public string id;

        [XmlText]
        public string value;

        public PnP3dACPData()
        {
            this.id = "";
            this.value = "";
        }

        public PnP3dACPData(String name, String description)
        {
            this.id = name;
            this.value = description;
        }
    }
}
