/*
 * Maps scripts and their parameters to XML. PnP3dACPScript maps a "Script" element whose
 * attributes hold the name, images, length unit, connection port count and tooltip ids. Its Params
 * list holds "Param" elements, each mapped by PnP3dACPParam with a name, type, default value,
 * tooltip ids, group and an Ask4Dist flag. In both types ShortTip and LongTip are excluded from
 * XML, so after loading they stay empty until code assigns them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    /// <summary>
    /// Every persisted property is an attribute of the Param element, and several XML names differ
    /// from the property names: DefaultValue is stored as "Value", ShortDesId as "SDesId" and
    /// paramGroup as "pg".
    /// </summary>
    [Serializable]
    [XmlType("Param")]
    public class PnP3dACPParam
    {
        [XmlAttribute("Name")]
        public String ParamName
        {
            get
            {
                return m_strParamName;
            }
            set
            {
                m_strParamName = value;
            }
        }

        [XmlAttribute("Type")]
        public String ParamType
        {
            get
            {
                return m_strParamType;
            }
            set
            {
                m_strParamType = value;
            }
        }

        [XmlAttribute("Value")]
        public String DefaultValue
        {
            get
            {
                return m_strDefaultValue;
            }
            set
            {
                m_strDefaultValue = value;
            }
        }

        [XmlAttribute("SDesId")]
        public String ShortDesId
        {
            get
            {
                return m_strShortDesId;
            }
            set
            {
                m_strShortDesId = value;
            }
        }

        [XmlAttribute("LDesId")]
        public String LongDesId
        {
            get
            {
                return m_strLongDesId;
            }
            set
            {
                m_strLongDesId = value;
            }
        }

        [XmlAttribute("pg")]
        public String paramGroup
        {
            get
            {
                return m_strParmGroup;
            }
            set
            {
                m_strParmGroup = value;
            }
        }

        /// <summary>
        /// Stored as "true" or "false". When the attribute is absent, the false set by the
        /// constructor stays.
        /// </summary>
        [XmlAttribute("Ask4Dist")]
        public bool Ask4Dist
        {
            get
            {
                return m_bAsk4Dist;
            }
            set
            {
                m_bAsk4Dist = value;
            }
        }

        /// <summary>
        /// XmlSerializer skips this, so a deserialized parameter keeps the empty tip until code
        /// sets one.
        /// </summary>
        [XmlIgnore]
        public String ShortTip
        {
            get
            {
                return m_strShortDescription;
            }
            set
            {
                m_strShortDescription = value;
            }
        }

        [XmlIgnore]
        public String LongTip
        {
            get
            {
                return m_strLongDescription;
            }
            set
            {
                m_strLongDescription = value;
            }
        }

        private string m_strParamName;
        private string m_strParamType;
        private string m_strDefaultValue;
        private string m_strShortDesId;
        private string m_strLongDesId;
        private string m_strParmGroup;
        private string m_strShortDescription;
        private string m_strNativeShortDescription;
        private string m_strLongDescription;
        private string m_strNativeLongDescription;
        private bool m_bAsk4Dist;

        /// <summary>
        /// Attributes missing from the XML leave these empty strings rather than null.
        /// XmlSerializer also needs this parameterless constructor.
        /// </summary>
        public PnP3dACPParam()
        {
            this.m_strParamName = "";
            this.m_strParamType = "";
            this.m_strDefaultValue = "";
            this.m_strShortDesId = "";
            this.m_strLongDesId = "";
            this.m_strParmGroup = "";
            this.m_strShortDescription = "";
            this.m_strNativeShortDescription = "";
            this.m_strLongDescription = "";
            this.m_strNativeLongDescription = "";
            this.m_bAsk4Dist = false;
        }
    }

    /// <summary>
    /// Script attributes are also renamed in XML; ThumbnailImg, for example, is stored as "Img".
    /// </summary>
    [Serializable]
    [XmlType("Script")]
    public class PnP3dACPScript
    {
        [XmlAttribute("SDesId")]
        public String SDesId
        {
            set
            {
                this.m_ShortTipId = value;
            }
            get
            {
                return this.m_ShortTipId;
            }
        }

        [XmlAttribute("LDesId")]
        public String LDesId
        {
            set
            {
                this.m_LongTipId = value;
            }
            get
            {
                return this.m_LongTipId;
            }
        }

        [XmlAttribute("Img")]
        public String ThumbnailImg
        {
            get
            {
                return this.m_strThumbnailImg;
            }
            set
            {
                this.m_strThumbnailImg = value;
            }
        }

        [XmlAttribute("SizingImg")]
        public String SizingImg
        {
            get
            {
                return this.m_strSizingImg;
            }
            set
            {
                this.m_strSizingImg = value;
            }
        }

        [XmlAttribute("SCESizingImg")]
        public String SCESizingImg
        {
            get
            {
                return this.m_strSCESizingImg;
            }
            set
            {
                this.m_strSCESizingImg = value;
            }
        }

        /// <summary>
        /// Stays "mm" when the XML has no LengthUnit attribute.
        /// </summary>
        [XmlAttribute("LengthUnit")]
        public String LengthUnit
        {
            set
            {
                this.m_LenghtUnit = value;
            }
            get
            {
                return this.m_LenghtUnit;
            }
        }

        /// <summary>
        /// Read as a decimal integer attribute. Text that does not parse makes deserialization of
        /// the whole document fail, and a missing attribute leaves 0.
        /// </summary>
        [XmlAttribute("ConnPortNum")]
        public Int32 ConnPortNum
        {
            get
            {
                return this.m_ConnPortNum;
            }
            set
            {
                this.m_ConnPortNum = value;
            }
        }

        [XmlAttribute("Name")]
        public String Name
        {
            get
            {
                return this.m_strScriptName;
            }
            set
            {
                this.m_strScriptName = value;
            }
        }

        /// <summary>
        /// Not stored in XML; stays empty after deserialization until assigned.
        /// </summary>
        [XmlIgnore]
        public String ShortTip
        {
            get
            {
                return this.m_ShortTip;
            }
            set
            {
                this.m_ShortTip = value;
            }
        }

        [XmlIgnore]
        public String LongTip
        {
            get
            {
                return this.m_LongTip;
            }
            set
            {
                this.m_LongTip = value;
            }
        }

        private String m_strScriptName; // required  
        private String m_strThumbnailImg; // optional  
        private String m_strSizingImg; // optional
        private String m_strSCESizingImg;   // optional

        private string m_LenghtUnit; // required  
        private string m_ShortTipId; // optional
        private string m_LongTipId; // optional 

        private string m_ShortTip; // optional  
        private string m_LongTip; // optional  
        private int m_ConnPortNum; // optional
    
        /// <summary>
        /// Serialized as a "Params" element with one "Param" child per entry, in list order. The
        /// setter replaces the list object itself.
        /// </summary>
        public List<PnP3dACPParam> Params
        {
            get
            {
                return this.m_ScriptParams;
            }
            set
            {
                this.m_ScriptParams = value;
            }
        }


        private List<PnP3dACPParam> m_ScriptParams;


        /// <summary>
        /// LengthUnit starts as "mm" and Params as an empty list; the other strings start empty and
        /// ConnPortNum at 0.
        /// </summary>
        public PnP3dACPScript()
        {
            this.m_strScriptName = "";
            this.m_strThumbnailImg = "";
            this.m_strSizingImg = "";
            this.m_strSCESizingImg = "";
            this.m_LenghtUnit = "mm";
            this.m_ShortTipId = "";
            this.m_LongTipId = "";
            this.m_ConnPortNum = 0;
            this.m_ScriptParams = new List<PnP3dACPParam>();
            this.m_ShortTip = "";
            this.m_LongTip = "";
        }
    }
}
