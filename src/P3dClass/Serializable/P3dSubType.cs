/*
 * One subtype of a piping class, read from XML with GlobalName and LocalName attributes. Equality
 * and hashing use GlobalName alone, while display and ordering use LocalName when it is non-empty.
 */
using System;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    [Serializable]
    public class P3dSubType
    {
        [XmlAttribute]
        public String GlobalName;

        [XmlAttribute]
        public String LocalName;

        public P3dSubType()
        {
            this.GlobalName = "";
            this.LocalName = "";
        }

        public override System.String ToString()
        {
            //let the localized name display first, if no localized name, display the global name.
            if (!String.IsNullOrEmpty(LocalName))
                return LocalName;
            else
                return GlobalName;
        }

        /// <summary>
        /// An object of this instance's type or a subclass with the same GlobalName is equal
        /// whatever its LocalName; null and other types give false.
        /// </summary>
        public override bool Equals(object o)
        {
            if (this.GetType().IsInstanceOfType(o))
            {
                return (((P3dSubType)o).GlobalName.Equals(this.GlobalName));
            }
            else
                return false;
        }

        public override int GetHashCode()
        {
            return this.GlobalName.GetHashCode();
        }

        /// <summary>
        /// Compare by display string
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public virtual int CompareTo(object o)
        {
            // Orders by display string with culture-aware comparison. A subtype with no LocalName
            // and GlobalName "Ball" sorts after one shown as "Angle". Non-subtypes give -1.
            if (this.GetType().IsInstanceOfType(o))
            {
                String str = ((P3dSubType)o).ToString();
                string conString = this.ToString();
                return ( conString.CompareTo(str));
            }
            else
                return -1;
        }
    }
}
