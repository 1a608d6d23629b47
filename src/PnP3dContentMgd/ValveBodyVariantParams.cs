/*
 * Builds a string-to-string map from ParameterMap children, keyed by cparam with dparam as the
 * value.
 */
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [DefaultMember("Item")]
    public class ValveBodyVariantParams : Dictionary<string, string>
    {
        public static ValveBodyVariantParams FromXmlNode(XmlNode node)
        {
            ValveBodyVariantParams valveBodyVariantParams = null;
            XmlNodeList xmlNodeList = node.SelectNodes("ParameterMap");
            // For example, cparam="A" dparam="B" stores ["A"]="B". A later ParameterMap with the
            // same cparam replaces it, and no children gives null.
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                valveBodyVariantParams = new ValveBodyVariantParams();
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    string key = xmlNode.Attributes["cparam"].Value;
                    string value = xmlNode.Attributes["dparam"].Value;
                    valveBodyVariantParams[key] = value;
                }
            }
            return valveBodyVariantParams;
        }
    }
}
