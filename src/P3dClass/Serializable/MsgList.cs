using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    /// <summary>
    /// Root of a message file: long and short tooltips and parameter groups as id-to-text maps,
    /// plus enum definitions.
    /// </summary>
    [Serializable]
    public class MsgList
    {
        public ToolTipCollection ToolTipLongColl;
        public ToolTipCollection ToolTipShortColl;
        public ToolTipCollection ParamGroups;

        public List<PnP3dACPEnum> EnumColl; 

        /// <summary>
        /// Initializes a new instance of the MsgList class
        /// </summary>
        public MsgList()
        {
            ToolTipLongColl = new ToolTipCollection();
            ToolTipShortColl = new ToolTipCollection();
            ParamGroups = new ToolTipCollection();
            EnumColl = new List<PnP3dACPEnum>();
        }


        /// <summary>
        /// Get the long tool tip by its id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string getToolTipLongById(string id)
        {
            return getToolTipById(ToolTipLongColl, id);
        }

        /// <summary>
        /// Get the short tool tip by its id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string getToolTipShortById(string id)
        {
            return getToolTipById(ToolTipShortColl, id);
        }

        /// <summary>
        /// A null, empty or unknown id gives an empty string, so callers need not handle a miss.
        /// </summary>
        private static string getToolTipById(ToolTipCollection coll, string id)
        {
            string tip;
            if (string.IsNullOrEmpty(id) || !coll.TryGetValue(id, out tip))
            {
                return string.Empty;
            }
            return tip;
        }

        /// <summary>
        /// helper ToXML function
        /// </summary>
        /// <param name="OutFileName"></param>
        public void ToXMLFile(String OutFileName)
        {
            // StreamWriter creates the file or overwrites an existing one.
            using (StreamWriter fstream = new StreamWriter(OutFileName))
            {
                this.ToXmlStreamWriter(fstream);
            }
        }

        /// <summary>
        /// helper ToXML function
        /// </summary>
        /// <param name="writer"></param>
        public void ToXmlStreamWriter(StreamWriter writer)
        {
            try
            {
					XmlSerializer xmlserializer = new XmlSerializer(typeof(MsgList));
					xmlserializer.Serialize(writer, this);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }
      
        /// <summary>
        /// helper FromXml factory method
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static MsgList FromXmlFile(String fileName)
        {
            try
            {
                    // A missing file is not an error and yields an empty MsgList. Other failures
                    // propagate to the caller.
                    if (!File.Exists(fileName))
                    {
                        return new MsgList();
                    }

                    using (XmlTextReader inf = new XmlTextReader(fileName))
                    {
                        // With no resolver, external DTDs and entities are not fetched while
                        // reading.
                        inf.XmlResolver = null;

                        MsgList msg = MsgList.FromXmlStreamReader(inf);

                        return msg;
                    }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// helper FromXml factory method
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        public static MsgList FromXmlStreamReader(XmlTextReader reader)
        {
            XmlSerializer s = new XmlSerializer(typeof(MsgList));

            // If the root element is not MsgList, an empty instance is returned instead of an
            // exception.
            if (s.CanDeserialize(reader))
            {
                return (MsgList)s.Deserialize(reader);
            }
            else
                return new MsgList();
        }
    }
}
