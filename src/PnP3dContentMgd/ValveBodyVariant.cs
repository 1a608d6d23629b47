/*
 * Maps each ValveBodyVariantNum child's num attribute to the ValveBodyVariantParams built from
 * that element.
 */
using System.Xml;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [DefaultMember("Item")]
    public class ValveBodyVariant : Dictionary<string, ValveBodyVariantParams>
    {
        public static ValveBodyVariant FromXmlNode(XmlNode node)
        {
            ValveBodyVariant valveBodyVariant = null;
            XmlNodeList xmlNodeList = node.SelectNodes("ValveBodyVariantNum");
            // No children gives null. A repeated num keeps the last element's parameters, and a
            // missing num attribute throws.
            if (xmlNodeList != null && xmlNodeList.Count > 0)
            {
                valveBodyVariant = new ValveBodyVariant();
                foreach (XmlNode variantNumNode in xmlNodeList)
                {
                    string key = variantNumNode.Attributes["num"].Value;
                    valveBodyVariant[key] = ValveBodyVariantParams.FromXmlNode(variantNumNode);
                }
            }
            return valveBodyVariant;
        }
    }
}
