/*
 * A string dictionary that XmlSerializer stores as <Data id="key">text</Data> children inside the
 * member's own element, as used by MsgList's tooltip and group collections.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    [DefaultMemberAttribute("Item")]
    public class ToolTipCollection : Dictionary<string, string>, IXmlSerializable
    {
        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the whole wrapper element. An empty one ends after its start tag. Otherwise each
        /// consecutive Data child is stored under its id, and a repeated id keeps the last text.
        /// ReadEndElement then expects the wrapper's end tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            bool isEmptyElement = reader.IsEmptyElement;
            reader.Read();
            if (isEmptyElement)
            {
                return;
            }
            //if start element is "Data"
            if (reader.IsStartElement("Data"))
            {
                do//read one "Data" item
                {
                    string id = reader.GetAttribute("id");

                    string location = reader.ReadElementContentAsString();
                    this[id] = location;
                }
                while (reader.IsStartElement("Data"));
            }
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes entries in dictionary enumeration order; the serializer writes the wrapper
        /// element around them.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            foreach (string key in this.Keys)
            {
                writer.WriteStartElement("Data");
                writer.WriteAttributeString("id", key);
                writer.WriteValue(this[key]);
                writer.WriteEndElement();
            }
        }

        #endregion
    }
}
