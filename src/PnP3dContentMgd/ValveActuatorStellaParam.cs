/*
 * Collects the aparam attribute of each ParameterList child, in document order, into a list of
 * parameter names.
 */
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [DefaultMember("Item")]
    public class ValveActuatorStellaParam : List<string>
    {
        public static ValveActuatorStellaParam FromXmlNode(XmlNode node)
        {
            ValveActuatorStellaParam valveActuatorStellaParam = null;
            XmlNodeList xmlNodeList = node.SelectNodes("ParameterList");
            // Order matters, because ParameterMerger uses entry 0. With no ParameterList children
            // the result is null.
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                valveActuatorStellaParam = new ValveActuatorStellaParam();
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    valveActuatorStellaParam.Add(xmlNode.Attributes["aparam"].Value);
                }
            }
            return valveActuatorStellaParam;
        }
    }
}
