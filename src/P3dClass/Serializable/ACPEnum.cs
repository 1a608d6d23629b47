/*
 * Holds one XML "Enum" element: an "id" attribute and its Item entries. The parameterless
 * constructor starts an empty list; the other keeps the caller's list object.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    [XmlType("Enum")]
    public class PnP3dACPEnum
    {
        [XmlAttribute("id")]
        public string id;

        public List<PnP3dACPItem> EnumItems;

        public PnP3dACPEnum(String name, List<PnP3dACPItem> items)
        {
            this.id = name;
            this.EnumItems = items;
        }

        public PnP3dACPEnum()
        {
            this.id = "";
            this.EnumItems = new List<PnP3dACPItem>();
        }
    }
}
