/*
 * Turns one ValveActuatorNum element into a dictionary from each ValveActuatorStellaParam child's
 * sparam attribute to its parameter list. ParameterMerger reads the "H" and "W" keys from it.
 */
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [DefaultMember("Item")]
    public class ValveActuatorNum : Dictionary<string, ValveActuatorStellaParam>
    {
        public static ValveActuatorNum FromXmlNode(XmlNode node)
        {
            ValveActuatorNum valveActuatorNum = null;
            XmlNodeList xmlNodeList = node.SelectNodes("ValveActuatorStellaParam");
            // No children gives null, and for a repeated sparam the last one is kept.
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                valveActuatorNum = new ValveActuatorNum();
                foreach (XmlNode stellaParamNode in xmlNodeList)
                {
                    string key = stellaParamNode.Attributes["sparam"].Value;
                    valveActuatorNum[key] = ValveActuatorStellaParam.FromXmlNode(stellaParamNode);
                }
            }
            return valveActuatorNum;
        }
    }
}
