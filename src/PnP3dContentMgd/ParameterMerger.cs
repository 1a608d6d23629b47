/*
 * Loads valve-actuator lookup tables from ValveActuatorParameters.xml inside the zip of the
 * adapter found under "P3D" and uses them to work with valve part names and parameter lists.
 * GetInstance goes from the content manager to that adapter to the zip stream, then caches the
 * merger built from it. splitValveParCon breaks a valve name into prefix, body number, actuator
 * number and end type. RetrieveActuatorParamsForSCEditor labels the actuator height and width
 * parameters in a caller's list.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections.Generic;
using System.Windows;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    public class ParameterMerger
    {
        protected static ParameterMerger s_Instance = null;

        protected ValveActuatorHeightWidthMap valvActuatorHeigtWidthMap;
        protected ValveActuatorParameterMap valvDrvPar2DrvPar;

        /// <summary>
        /// Both maps come from the same document, under the ValveActuatorData root. A missing
        /// section makes FromXmlNode throw, and a section with no entries leaves its map null.
        /// </summary>
        protected ParameterMerger(StreamReader reader)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(reader);

            this.valvActuatorHeigtWidthMap = ValveActuatorHeightWidthMap.FromXmlNode(
                xmlDocument.SelectSingleNode("ValveActuatorData/ValveActuatorHeightWidthMap"));
            this.valvDrvPar2DrvPar = ValveActuatorParameterMap.FromXmlNode(
                xmlDocument.SelectSingleNode("ValveActuatorData/ValveActuatorParameterMap"));
        }
        public static ParameterMerger GetInstance()
        {
            // A failure returns null without caching, so a later call tries again.
            if (s_Instance == null)
            {
                PnP3dContentManager contentManager = PnP3dContentManager.getContentManager();
                if (contentManager == null)
                {
                    return null;
                }
                PnP3dACPAdapter pnP3dACPAdapter =
                    contentManager.findAdapterByContentDomain("P3D") as PnP3dACPAdapter;
                if (pnP3dACPAdapter == null)
                {
                    return null;
                }
                Uri uri = new System.Uri("/ValveActuatorParameters.xml", UriKind.Relative);
                Stream fileStreamFromZipFile = pnP3dACPAdapter.getFileStreamFromZipFile(uri);
                if (fileStreamFromZipFile == null)
                {
                    return null;
                }
                // Disposing the reader also closes the zip stream; the merger keeps only the
                // parsed maps.
                using (StreamReader reader = new StreamReader(fileStreamFromZipFile))
                {
                    s_Instance = new ParameterMerger(reader);
                }
            }
            return s_Instance;
        }

        public void splitValveParCon(string valveParCon, ref string bodyPre, ref string bodyNum, ref string actuatorNum, ref string endtype)
        {
            // Example: "Gate100200_FL" lowercases and splits into "gate100200" and "fl". With
            // length 10, actuatorNum is the last three characters, "200", bodyNum is the three
            // before them, "100", and bodyPre is the rest, "gate". The name part needs at least
            // six characters, or Substring throws.
            string name = valveParCon.ToLowerInvariant();
            char[] separator = new char[] { '_', '\u0001' };
            string[] nameParts = name.Split(separator);
            endtype = null;
            if (nameParts.Length > 1)
            {
                endtype = nameParts[1];
            }
            string valveName = nameParts[0];
            int length = valveName.Length;
            actuatorNum = valveName.Substring(length - 3);
            bodyNum = valveName.Substring(length - 6, 3);
            bodyPre = valveName.Substring(0, length - 6);
        }

        public void RetrieveActuatorParamsForSCEditor(List<string> @params, string actuatorNum, string actuatorHeightStr, string actuatorWidthStr)
        {
            // Only the first parameter listed under the actuator's "H" and "W" entries is
            // labelled, and an unknown actuatorNum throws KeyNotFoundException. For example, with
            // heightParam "A" and actuatorHeightStr "120", "A" becomes "A (120)". Because of the
            // else, a name matching both entries gets only the height label.
            ValveActuatorNum valveActuatorNum = this.valvActuatorHeigtWidthMap[actuatorNum];
            string heightParam = valveActuatorNum["H"][0];
            string widthParam = valveActuatorNum["W"][0];
            for (int i = 0; i < @params.Count; i++)
            {
                if (@params[i] == heightParam)
                {
                    @params[i] = @params[i] + " (" + actuatorHeightStr + ")";
                }
                else
                {
                    if (@params[i] == widthParam)
                    {
                        @params[i] = @params[i] + " (" + actuatorWidthStr + ")";
                    }
                }
            }
        }
    }
}
