using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    /// <summary>
    /// Root of P3dClassSubtype.xml: the list of class entries.
    /// </summary>
    [Serializable]
    public class P3dClassColl
    {
        public List<P3dClass> p3dclassList;

        public P3dClassColl()
        {
            this.p3dclassList = new List<P3dClass>();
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
                    XmlSerializer serializer = new XmlSerializer(typeof(P3dClassColl));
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
        public static P3dClassColl FromXml(String path)
        {
            P3dClassColl p3dclassColl = null;

            // Any failure, whether a missing file, malformed XML or a wrong root, returns null and
            // drops the cause. PnP3dPipingClass treats null as not loaded.
            try
            {
                    XmlSerializer serializer = new XmlSerializer(typeof(P3dClassColl));
                    using (StreamReader reader = new StreamReader(path))
                    {
                        p3dclassColl = (P3dClassColl)serializer.Deserialize(reader);
                    }
            }
            catch (Exception)
            {
                return null;
            }

            return p3dclassColl;
        }

        #endregion
    }
}
