/*
 * Maps each actuator number, taken from a ValveActuatorNum element's num attribute, to its
 * ValveActuatorNum table. It reads the ValveActuatorHeightWidthMap section of a ValveActuatorData
 * document. The file, stream and reader loaders all end in FromXmlNode.
 */
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [DefaultMember("Item")]
    public class ValveActuatorHeightWidthMap : Dictionary<string, ValveActuatorNum>
    {
        public static ValveActuatorHeightWidthMap FromXmlFile(string fileName)
        {
            using (StreamReader reader = new StreamReader(fileName))
            {
                return FromXmlStreamReader(reader);
            }
        }

        public static ValveActuatorHeightWidthMap FromXmlStream(Stream stream)
        {
            // The StreamReader is not disposed here, so the caller's stream stays open.
            return FromXmlStreamReader(new StreamReader(stream));
        }

        public static ValveActuatorHeightWidthMap FromXmlStreamReader(StreamReader reader)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);
            return FromXmlNode(
                xmlDocument.SelectSingleNode("ValveActuatorData/ValveActuatorHeightWidthMap"));
        }

        public static ValveActuatorHeightWidthMap FromXmlNode(XmlNode node)
        {
            ValveActuatorHeightWidthMap valveActuatorHeightWidthMap = null;
            // A null node throws here. With no ValveActuatorNum children the result is null rather
            // than empty, and a missing num attribute throws NullReferenceException.
            XmlNodeList xmlNodeList = node.SelectNodes("ValveActuatorNum");
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                valveActuatorHeightWidthMap = new ValveActuatorHeightWidthMap();
                foreach (XmlNode actuatorNumNode in xmlNodeList)
                {
                    string key = actuatorNumNode.Attributes["num"].Value;
                    // A repeated num overwrites the earlier entry.
                    valveActuatorHeightWidthMap[key] = ValveActuatorNum.FromXmlNode(actuatorNumNode);
                }
            }
            return valveActuatorHeightWidthMap;
        }
    }
}
