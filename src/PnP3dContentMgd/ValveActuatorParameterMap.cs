/*
 * Reads the ValveActuatorParameterMap section into a dictionary from each ValveBodyVariant's var
 * attribute to its ValveBodyVariant. That in turn maps variant numbers to parameter-name pairs.
 * Loading mirrors ValveActuatorHeightWidthMap: the file, stream and reader entry points all lead
 * into FromXmlNode.
 */
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Reflection;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
	[DefaultMember("Item")]
	public class ValveActuatorParameterMap : Dictionary<string, ValveBodyVariant>
	{
		public static ValveActuatorParameterMap FromXmlFile(string fileName)
		{
			using (StreamReader reader = new StreamReader(fileName))
			{
				return ValveActuatorParameterMap.FromXmlStreamReader(reader);
			}
		}

		public static ValveActuatorParameterMap FromXmlStream(Stream stream)
		{
			return ValveActuatorParameterMap.FromXmlStreamReader(new StreamReader(stream));
		}

		public static ValveActuatorParameterMap FromXmlStreamReader(StreamReader reader)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(reader);
			return ValveActuatorParameterMap.FromXmlNode(xmlDocument.SelectSingleNode("ValveActuatorData/ValveActuatorParameterMap"));
		}

		public static ValveActuatorParameterMap FromXmlNode(XmlNode node)
		{
			ValveActuatorParameterMap valveActuatorParameterMap = null;
			XmlNodeList xmlNodeList = node.SelectNodes("ValveBodyVariant");
			// Returns null, not an empty map, when the section has no ValveBodyVariant children. A
			// duplicate var replaces the earlier entry, and a missing var attribute throws.
			if (xmlNodeList != null && xmlNodeList.Count > 0)
			{
				valveActuatorParameterMap = new ValveActuatorParameterMap();
				foreach (XmlNode bodyVariantNode in xmlNodeList)
				{
					string key = bodyVariantNode.Attributes["var"].Value;
					valveActuatorParameterMap[key] = ValveBodyVariant.FromXmlNode(bodyVariantNode);
				}
			}
			return valveActuatorParameterMap;
		}
	}
}
