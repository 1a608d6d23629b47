/*
 * Keeps a list of PnP3dACPScript objects and moves it to and from XML, with a binary export as
 * well. Add keeps Name unique by checking Contains first, while loading from XML replaces the
 * whole list with whatever the serializer produces. The constructors load from a stream or file
 * when one is given and otherwise start empty.
 */
using System;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    public class PnP3dACPScriptColl
    {
        private List<PnP3dACPScript> m_Scripts = new List<PnP3dACPScript>();

        public int Count
        {
            get
            {
                return m_Scripts.Count;
            }
        }

        public PnP3dACPScript this[int i]
        {
            get
            {
                // Out-of-range indexes return null on get and are ignored on set, rather than
                // throwing.
                if (Count > i && i >= 0)
                {
                    return m_Scripts[i];
                }
                return null;
            }
            set
            {
                if (Count > i && i >= 0)
                {
                    m_Scripts[i] = value;
                }
            }
        }

        /// <summary>
        /// A null stream gives an empty collection. A stream whose root does not match the expected
        /// list leaves the empty list from the field initializer.
        /// </summary>
        public PnP3dACPScriptColl(Stream xmlStream)
        {
            if (xmlStream != null)
            {
                FromXmlStream(xmlStream);
            }
            else
            {
                m_Scripts = new List<PnP3dACPScript>();
            }
        }

        public PnP3dACPScriptColl(string XMLFileName)
        {
            if (File.Exists(XMLFileName))
            {
                FromXmlFile(XMLFileName);
            }
            else
            {
                m_Scripts = new List<PnP3dACPScript>();
            }
        }

        public PnP3dACPScriptColl()
        {
            m_Scripts = new List<PnP3dACPScript>();
        }

        public void Add(PnP3dACPScript item)
        {
            // Duplicates are matched by Name only, so a different script object with an existing
            // name is dropped without notice.
            if (!Contains(item))
            {
                m_Scripts.Add(item);
            }
        }

        public void Clear()
        {
            if (Count > 0)
            {
                m_Scripts.Clear();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(PnP3dACPScript item)
        {
            // A null item gives false; otherwise a script matches when its Name equals item's
            // Name.
            if (item != null && m_Scripts != null)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (m_Scripts[i].Name == item.Name)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Remove(PnP3dACPScript item)
        {
            // Gives false when no stored script shares item's Name. Otherwise the list removes
            // item using its own equality and true is returned.
            if (!Contains(item))
            {
                return false;
            }
            m_Scripts.Remove(item);
            return true;
        }

        public void ToXMLFile(string OutFileName)
        {
            // The StreamWriter creates the file or overwrites it.
            StreamWriter streamWriter = new StreamWriter(OutFileName);
            ToXmlStreamWriter(streamWriter);
            streamWriter.Close();
        }

        public void ToXmlStreamWriter(StreamWriter writer)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<PnP3dACPScript>));
                xmlSerializer.Serialize(writer, m_Scripts);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void FromXmlFile(string fileName)
        {
            try
            {
                using (XmlTextReader reader = new XmlTextReader(fileName))
                {
                    // With no resolver, external references such as DTDs are not fetched while
                    // reading.
                    reader.XmlResolver = null;
                    FromXmlStreamReader(reader);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void FromXmlStream(Stream xmlStream)
        {
            try
            {
                using (XmlTextReader reader = new XmlTextReader(xmlStream))
                {
                    reader.XmlResolver = null;
                    FromXmlStreamReader(reader);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void FromXmlStreamReader(XmlTextReader reader)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<PnP3dACPScript>));
            // CanDeserialize checks the root element, and on a mismatch m_Scripts is left as it
            // was. On success the new list may hold duplicate names, since Add and its check are
            // bypassed.
            if (xmlSerializer.CanDeserialize(reader))
            {
                m_Scripts = (List<PnP3dACPScript>)xmlSerializer.Deserialize(reader);
            }
        }

        public void ToBinaryFile(string fileName)
        {
            // FileMode.Create truncates an existing file, and the finally block closes it even
            // when serialization throws.
            FileStream fileStream = new FileStream(fileName, FileMode.Create);
            var binaryFormatter = new BinaryFormatter();
            try
            {
                binaryFormatter.Serialize(fileStream, m_Scripts);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                fileStream.Close();
            }
        }
    }
}
