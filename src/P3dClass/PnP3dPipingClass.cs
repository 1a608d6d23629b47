/*
 * Static lookups for piping-class data: the image file for a class, its subtypes, and the allowed
 * values of enumerated properties. Subtypes and enum values come from two XML files under the
 * vertical environment path, in a folder per UI language. Each file is deserialized on first use
 * into a static field that later calls reuse. A failed load leaves its field null, so the next
 * call tries again. Images are looked up by file name, first in the configured class-image folder
 * and then under the content scripts path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.ZenlaTro.Common;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    public class PnP3dPipingClass
    {

        // piping class image style sheet
        public enum imageType
        {
            /// <summary>
            /// Picks the size token in getClassImage's file name: "200", "32" and "64" in that
            /// order.
            /// </summary>
            ePreviewImg = 0,
            eThumbnailImg, 
            eThumbnailImg_64,
        };

        static String s_subtypeFile = "P3dClassSubtype.xml";
        static String s_enumerationFile = "P3dEnumeration.xml";
        /// <summary>
        /// Caches shared across the process; in this class they are only assigned while null, so a
        /// loaded collection is never replaced.
        /// </summary>
        static P3dClassColl s_classColl = null;
        static P3dPropEnumColl s_EnumColl = null;

        public class propTypeNames
        {
            public static String ValveBodyType = "ValveBodyType";
            public static String ValveAlignmentType = "ValveAlignmentType";
            public static String ActuatorType = "ActuatorType";
            public static String ValveDetailType = "ValveDetailType";
            public static String OperatorType = "OperatorType";
        }

        /// <summary>
        /// Returns the full path of an existing
        /// "&lt;parentClass&gt;_&lt;className&gt;_&lt;size&gt;.png", or an empty string when either
        /// name is empty or no file exists. Parent "Valve", class "Gate" and ePreviewImg give
        /// "Valve_Gate_200.png".
        /// </summary>
        public static string getClassImage(String className, String parentClass, imageType imgType)
        {
            string strRet = string.Empty;
            if(!String.IsNullOrEmpty(className)
                && !String.IsNullOrEmpty(parentClass))
            {
                string strConnector = "_";
                string strSuffix = ".png";
                string strFinalName = string.Empty;
                switch (imgType)
                {
                    case imageType.ePreviewImg:
                        {
                            string strImgSize = "200";
                            strFinalName = parentClass + strConnector + className + strConnector + strImgSize + strSuffix;
                            break;
                        }
                    case imageType.eThumbnailImg:
                        {
                            string strImgSize = "32";
                            strFinalName = parentClass + strConnector + className + strConnector + strImgSize + strSuffix;
                            break;
                        }
                    case imageType.eThumbnailImg_64:
                        {
                            string strImgSize = "64";
                            strFinalName = parentClass + strConnector + className + strConnector + strImgSize + strSuffix;
                            break;
                        }
                }

                // The P3DClassImages folder under the content scripts path is tried only when the
                // configured folder lacks the file.
                String classImgPath = Path.Combine(PnP3dContentConfig.GetInstance().CPackCommon.P3dClassImageFolder, strFinalName);
                if (!File.Exists(classImgPath))
                {
                    String dir = "P3DClassImages";
                    classImgPath = Path.Combine(RegUtils.GetContentScriptsPath(), dir, strFinalName);
                }
                if (File.Exists(classImgPath))
                {
                    return classImgPath;
                }
                else
                {
                    return string.Empty;
                }
            }
            return strRet;
        }

        /// <summary>
        /// Returns the subtype list of the first entry whose ClassName and BaseClass both match
        /// exactly, case-sensitive. Null comes back for an empty argument or when no entry matches.
        /// The list is the cached object itself, so a caller's changes show up in later calls.
        /// </summary>
        public static List<P3dSubType> getClassSubtypes(String className, String parentClass)
        {
            if ((!String.IsNullOrEmpty(className)) && (!String.IsNullOrEmpty(parentClass)))
            {
                List<P3dSubType> l_subtypes  =null;

                //make sure the subtype XML file is loaded.
                deserializeSubtypes();

                P3dClass p3dEntry = null;
                for(int i=0;i<s_classColl.p3dclassList.Count;i++)
                {
                    P3dClass candidate = s_classColl.p3dclassList[i];
                    if ((candidate.ClassName.Equals(className)) && (candidate.BaseClass.Equals(parentClass)))
                    {
                        p3dEntry = candidate;
                        break;
                    }
                }

                if(p3dEntry != null)
                {
                    l_subtypes = p3dEntry.SubtypeList;
                }

              return l_subtypes; 
            }
            else
                return null;
        }

        /// <summary>
        /// Returns the cached value list of the first enumeration named propName. An empty or
        /// unknown name gives null, as does any exception, including the one raised when the file
        /// failed to load.
        /// </summary>
        public static List<P3dEnumValue> getEnumPropValueList(String propName)
        {
            if (String.IsNullOrEmpty(propName))
                return null;

            List<P3dEnumValue> retList = null;
            try
            {
                String enumFileAbsoluteName;
                if (s_EnumColl == null)
                {
                    String vplantVerPath = RegUtils.GetLocalMachineVerticalEnvPath();
                    String UILang = RegUtils.ProductUILanguage;
                    enumFileAbsoluteName = Path.Combine(vplantVerPath, UILang, s_enumerationFile);
                    s_EnumColl = P3dPropEnumColl.FromXml(enumFileAbsoluteName);

                }
                for (int i = 0; i < s_EnumColl.p3dPropEnumList.Count; i++)
                {
                    if (s_EnumColl.p3dPropEnumList[i].name.Equals(propName))
                    {
                        retList = s_EnumColl.p3dPropEnumList[i].EnumValueList;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return null;
            }
            return retList;
        }

        private static void deserializeSubtypes()
        {
            if (s_classColl == null)
            {
                String vplantVerPath = RegUtils.GetLocalMachineVerticalEnvPath();
                String UILang = RegUtils.ProductUILanguage;
                String subTypeFileAbsoluteName = Path.Combine(vplantVerPath, UILang, s_subtypeFile);
                s_classColl = P3dClassColl.FromXml(subTypeFileAbsoluteName);
            }
        }
        private static String getACADPath()
        {
            String strACADPath = AppDomain.CurrentDomain.BaseDirectory;
            return strACADPath;
        }
    }
}
