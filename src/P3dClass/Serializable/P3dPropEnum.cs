/*
 * Pairs a property name attribute with its values; getEnumPropValueList returns EnumValueList from
 * the first entry whose name matches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    public class P3dPropEnum
    {
        [XmlAttribute]
        public string name;

        public List<P3dEnumValue> EnumValueList;

        public P3dPropEnum()
        {
            this.name = "";
            this.EnumValueList = new List<P3dEnumValue>();
        }

    }
}
