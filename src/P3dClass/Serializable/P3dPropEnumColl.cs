using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    /// <summary>
    /// Root of P3dEnumeration.xml: the list of enum properties.
    /// </summary>
    [Serializable]
    public class P3dPropEnumColl
    {
        public List<P3dPropEnum> p3dPropEnumList; 

        public P3dPropEnumColl()
        {
            this.p3dPropEnumList = new List<P3dPropEnum>();
        }

        #region Serialization helper methods
        /// <summary>
        /// Save the xmlData to an xml file
        /// note: there are exceptions, let the caller catch and handle them.
        /// </summary>
        /// <param name="path"></param>
        public void ToXml(String path)
        {
            // StreamWriter overwrites an existing file at path.
            try
            {
                    XmlSerializer serializer = new XmlSerializer(typeof(P3dPropEnumColl));
                    using (StreamWriter writer = new StreamWriter(path))
                    {
                        serializer.Serialize(writer, this);
                    }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// create the collection from the xml file, using c# 'serializable'.
        /// returns null on failure.
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static P3dPropEnumColl FromXml(String path)
        {
            P3dPropEnumColl p3dPropEnums = null;

            // Any failure, whether a missing file, malformed XML or a wrong root, returns null and
            // drops the cause. getEnumPropValueList relies on that null to retry the load.
            try
            {
                    XmlSerializer serializer = new XmlSerializer(typeof(P3dPropEnumColl));
                    using (StreamReader reader = new StreamReader(path))
                    {
                        p3dPropEnums = (P3dPropEnumColl)serializer.Deserialize(reader);
                    }
            }
            catch (Exception)
            {
                return null;
            }

            return p3dPropEnums;
        }

        #endregion
    }
}
