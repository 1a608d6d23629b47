using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Packaging;
using System.Xml;
using System.Text;
using System.Data;
using System.Windows;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.DataObjects;
using Autodesk.ZenlaTro.Common;
using Autodesk.ZenlaTro.PnP3dCatalogContents.Templates;
using Autodesk.ZenlaTro.ContentUpgrade;
using System.Drawing;
using System.Collections.Specialized;
using Autodesk.ZenlaTro.PartsRepository.Filtering;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    /// <summary>
    /// Resolves ACP script names to metadata, images, tooltips and groups. It combines the standard
    /// content with the custom scripts folder through caches shared by all instances.
    /// </summary>
    public class PnP3dACPAdapter : PnP3dContentAdapter
    {
        private static Dictionary<string, string> s_nameToPathDic = null;//This dictionary stores script name and its preview image path
        private static Dictionary<string, string> s_customToPathDic = null;//This dictionary stores the customized script name and its preview image path.
        private static Package s_package = null;
        private string m_variantZipPath = null;//variant zip file path
        private string m_metadataPath = null;//metadata file path
        private string m_mapFile = null;//variant map file path: varname = image\varpath
        private string m_variantsXmlFile = null;//toolTip xml file path
        private string m_groupFile = null;
        private static MsgList s_TipColl = null;//variant part ToolTip collection
        private static DataSet s_scriptGroupDS = null;
        private static List<string> s_groupNames = null;

        public PnP3dACPAdapter()
            : base()
        {
            // The first adapter constructed fills the static caches that every later instance and
            // the static members read.
            getContentInfoFromRegistry();
        }
        public virtual Bitmap getPreviewImage(string name)
        {
            return getImage(name, imageType.eImage_200);
        }
        public override Bitmap getPreviewImage(Part part)
        {
            Bitmap img = getCatalogImg(part, imageType.eImage_200);
            if (null == img)
            {
                img = getPreviewImage(getScriptNameFromPart(part));
            }
            return img;
        }
        public virtual Bitmap getSizingImage(string name)
        {
            return getImage(name, imageType.eDimImage);
        }
        public override Bitmap getSizingImage(Part part)
        {
            return getSizingImage(getScriptNameFromPart(part));
        }
        public virtual Bitmap getImage(string ScriptName, imageType imgType)
        {
            if (string.IsNullOrEmpty(ScriptName))
            {
                return null;
            }
            String imgRelPath = getImageRelPath(ScriptName, imgType);
            Stream img = null;
            bool isCustom = false;
            String imgPath;

            // The lookup order is the standard map, then the custom map, then the default
            // "/varmain/" path. The custom map must already be loaded, which the constructor does.
            if (null == imgRelPath) //We don't find the image path from the variant name, check whether it's a customized script
            {
                isCustom = s_customToPathDic.TryGetValue(ScriptName, out imgRelPath);
                if (isCustom)
                {
                    string imgSuffix = getImgNameSuffix(imgType);
                    // Custom map values hold the image path without its type suffix.
                    imgRelPath = imgRelPath + imgSuffix;
                }
            }
            //we don't find the image name in dictionary, use the default path: image\var_main\var_name_image_type.png
            if (null == imgRelPath && !isCustom)
            {
                string imgSuffix = getImgNameSuffix(imgType);
                string varMainImgName = ScriptName.Trim() + imgSuffix;
                imgRelPath = "/varmain/";
                imgRelPath = imgRelPath + varMainImgName;
            }
            
            if (null == img) //The image is still not in the cache nor in the zip file, check whether in the custom variants folder
            {
                // Custom images are read only from the custom scripts folder. The others try the
                // metadata folder first and then the metadata folder under the content scripts
                // path.
                if (isCustom)
                {
                    //These two lines are for custom image location
                    imgRelPath = System.IO.Path.Combine(PnP3dContentConfig.GetInstance().CPackCommon.NativeContentCustomScriptsPath, imgRelPath);
                    if (File.Exists(imgRelPath))
                    {
                        img = new FileStream(imgRelPath, FileMode.Open, FileAccess.Read);                        
                    }
                }
                else if (!string.IsNullOrEmpty(imgRelPath))
                {
                    String fullPath = System.IO.Path.GetFullPath(m_metadataPath);
                    // bugfix 80663, on 05112020
                    String strImage;
                    String strImageFilterName;
                    strImageFilterName = imgRelPath.Replace("/", System.IO.Path.DirectorySeparatorChar.ToString());
                    strImage = "." + strImageFilterName;
                    // The leading "." keeps the relative part from starting with a separator.
                    // Path.Combine treats a second argument that starts with one as rooted and
                    // would drop the metadata folder. For example "/varmain/Tee.png" becomes
                    // ".\varmain\Tee.png", giving "<metadata>\.\varmain\Tee.png".
                    imgPath = System.IO.Path.Combine(fullPath, strImage);
                    if (File.Exists(imgPath))
                    {
                        // A Bitmap built from a path keeps the file open until the bitmap is
                        // disposed.
                        return new System.Drawing.Bitmap(imgPath);
                    }
                    else
                    {
                        //not get in the specified metadata folder, try to user the instangce zip folder
                        imgPath = System.IO.Path.Combine(RegUtils.GetContentScriptsPath(), "metadata", strImage);
                        if (File.Exists(imgPath))
                        {
                            return new System.Drawing.Bitmap(imgPath);
                        }
                    }
                }
            }
            if (null ==  img)
            {
                return null;
            }
            else
            {
                // The stream is not closed here because a Bitmap built from a stream needs that
                // stream for the bitmap's whole lifetime.
                return new System.Drawing.Bitmap(img);
            }
        }
        
        /// <summary>
        /// Given a part, get its information about its scriptname, partfamilyid, 
        /// and the doctype as well as the script to locate the image path 
        /// for the part as the preview generated by webupload
        /// </summary>
        /// <param name="part"></param>
        /// <param name="imgType"></param>
        /// <returns></returns>
        override public Bitmap getImage(Part part, imageType imgType)
        {
            // A catalog-specific image takes precedence, and the script image is used only when
            // the catalog has none.
            Bitmap bitmapImage = getCatalogImg(part, imgType);
            if (null == bitmapImage)
            {
                bitmapImage = getImage(getScriptNameFromPart(part), imgType);
            }
            return bitmapImage;
        }
        /// <summary>
        /// Instance paths are refreshed on every call. The static caches are filled only while they
        /// are null, so all adapters in the process share the first load.
        /// </summary>
        override public void getContentInfoFromRegistry()
        {
            PnP3dContentConfig oConfig = PnP3dContentConfig.GetInstance();
            m_strContentDomain = oConfig.CPackCommon.Domain;
            m_variantZipPath = oConfig.CPackCommon.NativeContentZipPath;
            m_metadataPath = oConfig.CPackCommon.NativeContentMetadataPath;
            m_variantsXmlFile = oConfig.CPackCommon.ToolTipXmlPath;
            m_mapFile = oConfig.CPackCommon.ScriptInXlsMapPath;
            m_groupFile = oConfig.CPackCommon.ScriptGroupXmlPath;
            FileStream stream = null;
            string strTemp = null;
            string strAbsPath = null;
            StreamReader sr = null;
            string strLine = null;
            try
            {
                if (null == s_TipColl)
                {
                    s_TipColl = MsgList.FromXmlFile(m_variantsXmlFile);
                }
                if (null == s_nameToPathDic)
                {
                    //Load the NativeVariantsMapFile.Map, this speed image loading when webUpload working.
                    //To get and dserialize a binary map file:
                    if (true == File.Exists(m_mapFile))
                    {
                        stream = new FileStream(m_mapFile, FileMode.Open, FileAccess.Read);
                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                        // The binder limits what the map file can deserialize to the types of a
                        // string dictionary. Any other type throws, the exception leaves this
                        // method before s_nameToPathDic is assigned, and the next construction
                        // tries the load again.
                        formatter.Binder = new NameToPathMapBinder();
                        s_nameToPathDic = (Dictionary<string, string>)formatter.Deserialize(stream);
                    }
                    else
                    {
                        // An empty map makes every lookup miss, so images and metadata fall
                        // through to the custom map and the default paths.
                        s_nameToPathDic = new Dictionary<string, string>();
                    }
                }
                if (null == s_scriptGroupDS)
                {
                    // An empty DataSet has no tables, which getGroupNames and getScripts treat as
                    // no groups.
                    s_scriptGroupDS = new DataSet();
                    if (true == File.Exists(m_groupFile))
                    {
                        s_scriptGroupDS.ReadXml(m_groupFile);
                    }
                }
                // The custom overlays for paths, tooltips and groups are merged only on this first
                // load. Files changed later are not seen by this process.
                if (null == s_customToPathDic)
                {
                    strTemp = System.IO.Path.Combine(oConfig.CPackCommon.NativeContentCustomScriptsPath, "variants.map");
                    s_customToPathDic = new Dictionary<string, string>();
                    if (File.Exists(strTemp))
                    {
                        sr = new StreamReader(strTemp, true);

                        // Read lines from the file until the end of 
                        // the file is reached.
                        while ((sr.EndOfStream) == false)
                        {
                            strLine = sr.ReadLine();
                            // Only the first '=' splits the line, so a value may itself contain
                            // '='. Lines without '=' or starting with it are skipped, keys are not
                            // trimmed, and a repeated key keeps its last value. For example
                            // "MyTee=Custom\MyTee" maps "MyTee" to "Custom\MyTee".
                            int index = strLine.IndexOf('=');

                            if (index > 0)
                            {
                                string value = strLine.Substring(index + 1);
                                string key = strLine.Substring(0, index);
                                s_customToPathDic[key] = value;
                            }
                        }
                    }
                    strTemp = System.IO.Path.Combine(oConfig.CPackCommon.NativeContentCustomScriptsPath, "variants.xml");
                    if (true == File.Exists(strTemp))
                    {
                        MsgList tempMsgList = MsgList.FromXmlFile(strTemp);

                        foreach (string strKey in tempMsgList.ToolTipShortColl.Keys)
                        {
                            // Custom tooltips and parameter groups replace standard entries with
                            // the same key. This relies on s_TipColl having been loaded above.
                            s_TipColl.ToolTipShortColl[strKey] = tempMsgList.ToolTipShortColl[strKey];
                        }

                        foreach (string strKey in tempMsgList.ToolTipLongColl.Keys)
                        {
                            s_TipColl.ToolTipLongColl[strKey] = tempMsgList.ToolTipLongColl[strKey];
                        }

                        foreach (string strKey in tempMsgList.ParamGroups.Keys)
                        {
                            s_TipColl.ParamGroups[strKey] = tempMsgList.ParamGroups[strKey];
                        }

                        // Enum entries are appended without removing duplicates.
                        s_TipColl.EnumColl.AddRange(tempMsgList.EnumColl);
                    }
                    strTemp = System.IO.Path.Combine(oConfig.CPackCommon.NativeContentCustomScriptsPath, "ScriptGroup.xml");
                    if (true == File.Exists(strTemp))
                    {
                        DataSet tempGroup = new DataSet();
                        tempGroup.ReadXml(strTemp);
                        // DataSet.Merge updates rows whose primary key matches and appends the
                        // rest. Tables without a primary key simply gain the custom rows.
                        s_scriptGroupDS.Merge(tempGroup);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs when loading throws too, so neither the map file nor variants.map stays
                // open.
                if (null != stream)
                {
                    stream.Close();
                }
                if (null != sr)
                {
                    sr.Close();
                }
            }
        }
        /// <summary>
        /// Get the script meta data by script name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        virtual public PnP3dACPScript getMetaData(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            string relPath = null;
            bool isCustom = false;
            // The standard map wins when a name is in both maps. Custom metadata is read from
            // "<custom scripts folder>\<map value>.xml".
            if (!s_nameToPathDic.TryGetValue(name, out relPath))
            {
                isCustom = s_customToPathDic.TryGetValue(name, out relPath);
                if (!isCustom)
                {
                    return null;
                }
            }
            Stream xmlStream = null;
            
            if (true == isCustom)
            {
                string xmlName = relPath + ".xml";
                //These two lines are for custom image location
                relPath = System.IO.Path.Combine(PnP3dContentConfig.GetInstance().CPackCommon.NativeContentCustomScriptsPath, xmlName);
                if (File.Exists(relPath))
                {
                    xmlStream = new FileStream(relPath, FileMode.Open, FileAccess.Read);
                }
            }
            else
            {
                relPath = pathConvertToZipRelPath(relPath);
                Uri xmlUri = new Uri(relPath, UriKind.Relative);
                xmlStream = getFileStreamFromZipFile(xmlUri);
            }
            if (null == xmlStream)
            {
                return null;
            }
            //Bugfix 49481, 24/5/2012
            PnP3dACPScript foundScript = null;
            // One XML file can hold several scripts. The match on the name is exact and
            // case-sensitive, and no match gives null through populateTips.
            PnP3dACPScriptColl metaDataColl = new PnP3dACPScriptColl(xmlStream);
            int i = 0;
            if (0 < metaDataColl.Count)
            {
                do
                {
                    if (metaDataColl[i].Name.Equals(name))
                    {
                        foundScript = metaDataColl[i];
                        break;
                    }
                    ++i;
                } while ( i < metaDataColl.Count);
            }
            //end of bugfix 49481, 24/5/2012
            PnP3dACPScript tempScript = populateTips(foundScript);
            if (null != tempScript)
            {
                // Image names are always derived from the requested name, whichever map supplied
                // the metadata.
                tempScript.SizingImg = name + "_640.png";
                tempScript.ThumbnailImg = name + "_200.png";
            }
            return tempScript;
       }
        override public PnP3dACPScript getMetaData(Part part)
        {
            return getMetaData(getScriptNameFromPart(part));
        }
        /// <summary>
        /// Form a property string from a list of ACPParams
        /// </summary>
        /// <param name="params"></param>
        /// <returns></returns>
        virtual public String getCompoundMetaData(List<PnP3dACPParam> @params)
        {
            List<PnP3dACPParam>.Enumerator iter = @params.GetEnumerator();                
            StringBuilder buildString = new StringBuilder(100);
            if (iter.MoveNext())
            {
                // For example A=1 and B=2 give "A=1,B=2,", and the trailing comma is removed
                // below. An empty list gives "".
                do
                {
                    PnP3dACPParam param = iter.Current;
                    buildString.Append(param.ParamName);
                    buildString.Append("=");
                    buildString.Append(param.DefaultValue);
                    buildString.Append(",");                    
                }
                while (iter.MoveNext());
            }

            if (buildString.Length > 0)
            {
                buildString.Remove(buildString.Length - 1, 1);
            }
            return buildString.ToString();
        }
        /// <summary>
        /// Given a script name, get the long version of tool tips
        /// Bugfix 49413, 30/5/2012
        /// </summary>
        /// <param name="scriptname"></param>
        /// <returns></returns>
        public override string getTooltipLong(string scriptname)
        {
            // Long tips are keyed by the script name plus "_L", for example "Tee_L", while short
            // tips use the bare name.
            string strId = scriptname + "_L";
            string strRet = s_TipColl.getToolTipLongById(strId);            
            return strRet;
        }
        /// <summary>
        /// given a script name, get the short version of tool tips
        /// Bugfix 49413, 30/5/2012
        /// </summary>
        /// <param name="scriptname"></param>
        /// <returns></returns>
        public override string getTooltipShort(string scriptname)
        {
            string strRet =  s_TipColl.getToolTipShortById(scriptname);            
            return strRet;
        }
        /// <summary>
        /// This method use the geometry information from the part to generate
        /// name/value pair for using in the PCF generation, all information 
        /// should be included in the Part's geometry, since the old way of 
        /// constructing the name/value pair would cause PCF defectives.
        /// 
        /// The definition of PCF file is
        ///	    <name>,<size1>=<value>,<size2>=<value2>,<rating>=<rValue>  where <size> 
        ///     can be size1, size2, or rating1
        ///
        /// For valve only: 
        ///		BodyOption = <option>
        ///		ActuatorType = <option>
        /// Note: Try to be consistent here with AutoCAD, use <param> 
        /// </summary>
        /// <param name="part"></param>
        /// <returns></returns>
        public override Dictionary<string, string> getPartGeometryData(Part part)
        {
            Dictionary<string, string> dicRet = new Dictionary<string, string>();
            if (null == part)
            {
                return dicRet;
            }
            PartGeometry geo = part.Geometry;
            if (null == geo)
            {
                return dicRet;
            }
            String strDef = geo.Definition;
            if (string.IsNullOrEmpty(strDef))
            {
                return dicRet;
            }
            // For example "Tee, Size1=4, Rating=150" gives Size1 and Rating. "Tee" has no '=' and
            // a token with two '=' is skipped too, so neither appears.
            String[] splitDefStr = strDef.Split(new char[]{','});
            
            for(int i = 0; i<splitDefStr.Length;++i)
            {
                String strNameValuePair = splitDefStr[i].Trim();
                string[] strNameValue = strNameValuePair.Split(new char[]{'='});
                if(strNameValue.Length == 2)
                {
                    String strName = strNameValue[0].Trim();
                    String strValue = strNameValue[1].Trim();
                    // A repeated name throws, because Add does not overwrite.
                    dicRet.Add(strName, strValue);
                }
            }
            return dicRet;
        }
        /// <summary>
        /// Write the name/value pairs into the Part's geometry definition,
        /// the inverse of getPartGeometryData
        /// </summary>
        /// <param name="part"></param>
        /// <param name="params"></param>
        /// <returns></returns>
        public override bool setPartGeometryData(Part part, Dictionary<string, string> @params)
        {
            if (null == part || null == part.Geometry || null == @params)
            {
                return false;
            }
            List<String> nameValuePairs = new List<String>();
            foreach (KeyValuePair<string, string> pair in @params)
            {
                nameValuePairs.Add(pair.Key + "=" + pair.Value);
            }
            // Pairs are written in dictionary order. Tokens without '=' that getPartGeometryData
            // dropped are not restored, and a value holding ',' or '=' will not read back as one
            // pair.
            part.Geometry.Definition = String.Join(",", nameValuePairs.ToArray());
            return true;
        }
        /// <summary>
        /// Get the input stream from the zip file that holds all scripts metadata
        /// </summary>
        /// <param name="partUri"></param>
        /// <returns></returns>
        virtual public Stream getFileStreamFromZipFile(Uri partUri)
        {            
            Stream fileStream = null;            
            try
            {
                string contentPath, fileName = System.IO.Path.GetFullPath(m_metadataPath);
                string relativePath = partUri.ToString();
                // search in unzipped content metadata file path identified by install
                string strSlash = System.IO.Path.DirectorySeparatorChar.ToString();
                string strTemp = "/";
                relativePath = relativePath.Replace(strTemp, strSlash);
                contentPath = fileName;
                // The same "." prefix as in getImage, so a URI such as "/a/b.xml" resolves to
                // "<metadata>\.\a\b.xml" and not to the root of the drive.
                fileName = System.IO.Path.Combine(contentPath, "." + relativePath);
                if (File.Exists(fileName))
                {
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    return fileStream;
                }

                // search in instance content scripts path
                fileName = System.IO.Path.Combine(RegUtils.GetContentScriptsPath(), "metadata" + relativePath);
                if (File.Exists(fileName))
                {
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    return fileStream;
                }
                if (s_package != null && false == File.Exists(m_metadataPath))
                {
                    return null;
                }
            }
            catch (ArgumentNullException ex) { return null; }
            catch (System.Xml.XmlException ex) { return null; }
            catch (ArgumentException ex) { return null; }
            catch (FileNotFoundException ex) { return null; }
            catch (InvalidOperationException ex) { return null; }
            catch (Exception ex) { return null; }
            return fileStream;
        }
        
        /// <summary>
        /// Copy part family image
        /// </summary>
        /// <param name="orgPartType"></param>
        /// <param name="orgPartFamilyID"></param>
        /// <param name="orgCatalogPath"></param>
        /// <param name="desPartType"></param>
        /// <param name="desPartFamilyID"></param>
        /// <param name="desCatalogPath"></param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool MakePartFamilyImageCopy(string orgPartType,
            string orgPartFamilyID,
            string orgCatalogPath,
            string desPartType,
            string desPartFamilyID,
            string desCatalogPath)
        {
            //Copy 3 different image types: 200, 64, 32
            bool bSuccess1 = CopyPartFamilyPreviewImages(orgPartType, orgPartFamilyID, orgCatalogPath, desPartType, desPartFamilyID, desCatalogPath, imageType.eImage_200);
            bool bSuccess2 = CopyPartFamilyPreviewImages(orgPartType, orgPartFamilyID, orgCatalogPath, desPartType, desPartFamilyID, desCatalogPath, imageType.eImage_64);
            bool bSuccess3 = CopyPartFamilyPreviewImages(orgPartType, orgPartFamilyID, orgCatalogPath, desPartType, desPartFamilyID, desCatalogPath, imageType.eImage_32);
            if (true == bSuccess1 && true == bSuccess2 && true == bSuccess3)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Given body script name and actuator script name, return
        /// the path to the actuated valve image.
        /// "" if no actuated valve image for the combination
        /// </summary>
        /// <param name="bodyScript"></param>
        /// <param name="actuatorScript"></param>
        /// <returns></returns>
        public static string getValveImage(string bodyScript, string actuatorScript)
        {
            if (!string.IsNullOrEmpty(bodyScript) && !string.IsNullOrEmpty(actuatorScript))
            {
                string imgSuffix = "_200.png";
                // For example body "Gate" and actuator "Lever" give "Valve_Gate_Lever_200.png",
                // looked for first in the configured valve image folder and then in "<content
                // scripts>\ValveImages".
                string imgFileName = "Valve_" + bodyScript + "_" + actuatorScript + imgSuffix;
                string strPath = System.IO.Path.Combine(PnP3dContentConfig.GetInstance().CPackCommon.ValveImageFolder, imgFileName);
                if(false == File.Exists(strPath))
                {
                    String catalogPath = "ValveImages";
                    strPath = System.IO.Path.Combine(RegUtils.GetContentScriptsPath(), catalogPath, imgFileName);
                }
                if(false == File.Exists(strPath))
                {
                    // Callers get an empty string, never null, when there is no image.
                    return string.Empty;
                }
                return strPath;
            }
            return string.Empty;
        }

        /// <summary>
        /// Get script group dataset, for BE use only!
        /// </summary>
        public static DataSet ScriptGroupDataSet
        {
            get
            {
                // Null until the first adapter has been constructed.
                return s_scriptGroupDS;
            }
        }

        /// <summary>
        /// obtain a list of the names of the variant groups.
        /// </summary>
        /// <returns></returns>
        public List<String> getGroupNames()
        {
            if (null == s_scriptGroupDS)
            {
                return null;
            }
            // The list is built once and the same instance is returned on every call. Groups
            // merged later are not added, and callers that change the list change the cache.
            if (null != s_groupNames)
            {
                return s_groupNames;
            }
            s_groupNames = new List<string>();
            int rowsCount = (0 == s_scriptGroupDS.Tables.Count) ? 0 : s_scriptGroupDS.Tables[0].Rows.Count;
            for (int i = 0; i < rowsCount; ++i)
            {
                string groupName = s_scriptGroupDS.Tables[0].Rows[i]["Group"].ToString().Trim();
                if (!string.IsNullOrEmpty(groupName))
                {
                    if(groupName.Contains(","))
                    {
                        // A row may list several groups, for example "Valves, Flanges", which adds
                        // "Valves" and "Flanges". Each name is added once, in order of first
                        // appearance.
                        string[] newGroupName = groupName.Split(new Char[]{','});
                        for(int j=0; j< newGroupName.Length;++j)
                        {
                            if(!s_groupNames.Contains(newGroupName[j].Trim()))
                            {
                                   s_groupNames.Add(newGroupName[j].Trim());
                            }
                        }
                        
                    }
                   else if (!s_groupNames.Contains(groupName))
                    {
                        s_groupNames.Add(groupName);
                    }
                }
            }
            return s_groupNames;
        }

        /// <summary>
        /// Returns a List of the variants that belong to a specific variant group or
        /// a combination of groups asserting the First port end types.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public List<String> getScripts(string groupName, string endType)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return null;
            }
            // A null end type is treated as empty, which filters on the group alone.
            if(string.IsNullOrEmpty(endType))
            {
                endType = string.Empty;
            }

            List<String> strRet = new List<string>();
            String exp;
            if(endType != string.Empty)
            {
                // LIKE with '*' on both sides is a substring match, so "Valve" also matches rows
                // in "ValveBody". Single quotes are doubled as the DataTable expression syntax
                // requires.
                exp = "Group like '*"+ groupName.Trim().Replace("'", "''") + "*'AND FirstPortEndTypes like '*" +  endType.Trim().Replace("'", "''") + "*'";
            }
            else
            {
                exp = "Group like '*" +  groupName.Trim().Replace("'", "''") + "*'";
            }
            DataRow[] rows = (0 == s_scriptGroupDS.Tables.Count) ? null : s_scriptGroupDS.Tables[0].Select(exp);
            if (null != rows)
            {
                for (int i = 0; i < rows.Length; ++i)
                {
                    DataRow row = rows[i];
                    strRet.Add(row["ScriptName"].ToString());
                }
            }
            return strRet;
        }

        /// <summary>
        /// Returns a List of the variants that belong to a specific variant group or
        /// a combination of groups.
        /// </summary>
        /// <param name="groupName"></param>
        /// <returns></returns>
        public List<String> getScripts(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return null;
            }
            List<String> strRet = new List<string>();
            string exp = "Group like '*" + groupName.Trim().Replace("'", "''") + "*'";
            DataRow[] rows = (0 == s_scriptGroupDS.Tables.Count) ? null : s_scriptGroupDS.Tables[0].Select(exp);
            if (null != rows)
            {
                for (int i = 0; i < rows.Length; ++i)
                {
                    DataRow row = rows[i];
                    strRet.Add(row["ScriptName"].ToString());
                }
            }
            return strRet;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetScriptDefaultParameters(string scriptName, Units projLengthUnit, NominalDiameter targetND, ref double targetOD, StringCollection names, StringCollection values)
        {
            PnP3dACPScript script = getMetaData(scriptName);
            if (script == null)
                return false;
            string scriptGeoName = script.Name;
            // CPI scripts are drawn at 1/2" (DN 15, OD 21.3 mm), all others at 4" (DN 100, OD
            // 114.3 mm). These must agree with the constants in the private overload.
            bool isCPIGeo = scriptGeoName.StartsWith("CPI");
            double sizeSquaredPipeOD;
            if (isCPIGeo)
                sizeSquaredPipeOD = 21.3;   // 1/2" for CPI metric
            else
                sizeSquaredPipeOD = 114.3;  // 4" for normal metric
            double sizeSquaredPipeODInProjUnits = sizeSquaredPipeOD * NominalDiameter.GetScale(Units.OutputMetric, projLengthUnit);
            double gaugeLength;
            if (isCPIGeo)
                gaugeLength = 15;    // 15mm for CPI (size squared) geometry
            else
                gaugeLength = 100;   // 100mm for normal (size squared) geometry
            NominalDiameter sizeSquaredND = new NominalDiameter(NominalDiameter.Metric, gaugeLength);   // valve is specified using a gauge length
            if (targetND.Equals(sizeSquaredND))
                targetOD = sizeSquaredPipeODInProjUnits;
            else
                targetOD = FindMatchingPipeOD(targetND, projLengthUnit);
            // An ND missing from the table falls back to the size-squared OD, which makes the
            // length scale 1 for a metric script.
            if (targetOD == 0)
                targetOD = sizeSquaredPipeODInProjUnits;
            bool ok = GetScriptDefaultParameters(script, projLengthUnit, targetOD, names, values);
            return ok;
        }

        #region Private methods

        // Standard pipe sizes: inch size, DN and outside diameter in mm (ASME B36.10)
        private static readonly double[,] s_standardPipeSizes = new double[,]
        {
            { 0.5, 15, 21.3 }, { 0.75, 20, 26.7 }, { 1, 25, 33.4 }, { 1.25, 32, 42.2 }, { 1.5, 40, 48.3 },
            { 2, 50, 60.3 }, { 2.5, 65, 73.0 }, { 3, 80, 88.9 }, { 3.5, 90, 101.6 }, { 4, 100, 114.3 },
            { 5, 125, 141.3 }, { 6, 150, 168.3 }, { 8, 200, 219.1 }, { 10, 250, 273.0 }, { 12, 300, 323.8 }
        };

        /*
         * The outside diameter, in the project unit, of the standard pipe of the nominal size;
         * 0 for a size not in the table
         */
        private double FindMatchingPipeOD(NominalDiameter targetND, Units projLengthUnit)
        {
            // A metric ND is matched on the DN column and any other ND on the inch column.
            // Equality is exact, so 2 inch gives 60.3 mm but 2.01 gives 0.
            int sizeColumn = (targetND.Units == NominalDiameter.Metric) ? 1 : 0;
            for (int i = 0; i < s_standardPipeSizes.GetLength(0); ++i)
            {
                if (s_standardPipeSizes[i, sizeColumn] == targetND.Value)
                {
                    return s_standardPipeSizes[i, 2] * NominalDiameter.GetScale(Units.OutputMetric, projLengthUnit);
                }
            }
            return 0;
        }

        /*
         * The script's default values describe its part at the size squared size; length
         * parameters are converted to the project unit and scaled to the target OD
         */
        private bool GetScriptDefaultParameters(PnP3dACPScript script, Units projLengthUnit, double targetOD, StringCollection names, StringCollection values)
        {
            if (null == names || null == values)
            {
                return false;
            }
            double sizeSquaredPipeOD = script.Name.StartsWith("CPI") ? 21.3 : 114.3;
            Units scriptLengthUnit = (script.LengthUnit == NominalDiameter.Imperial) ? Units.OutputImperial : Units.OutputMetric;
            // Both ODs carry the same metric-to-project GetScale factor, so the ratio depends only
            // on the millimetre ODs. The script factor then converts the script's own unit. For
            // example, a metric script targeting DN 50 gets 60.3 / 114.3 ≈ 0.528, so a default
            // length of 200 becomes about 105.5.
            double lengthScale = NominalDiameter.GetScale(scriptLengthUnit, projLengthUnit) * targetOD /
                                 (sizeSquaredPipeOD * NominalDiameter.GetScale(Units.OutputMetric, projLengthUnit));
            System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
            foreach (PnP3dACPParam param in script.Params)
            {
                string value = param.DefaultValue;
                double length;
                // Only distance parameters that parse under the invariant culture are scaled. Any
                // other value is passed through as written.
                if (param.Ask4Dist && double.TryParse(value, System.Globalization.NumberStyles.Float, invariant, out length))
                {
                    // Written with the invariant culture, so the decimal separator is always '.'.
                    value = (length * lengthScale).ToString(invariant);
                }
                // Results are appended; the collections are not cleared first.
                names.Add(param.ParamName);
                values.Add(value);
            }
            return true;
        }

        /*
         * This is the default variant name extract mechanism, if a variant 
         */
        private string getScriptNameFromPart(Part part)
        {
            if (null == part)
            {
                return null;
            }
            if (null == part.Geometry)
            {
               return null;
            }
            return part.Geometry.Name;
        }
        
        private string getVarZipPath()
        {
            return m_variantZipPath;
        }

        private string getMetadataPath()
        {
            return m_metadataPath;
        } 
        
        
        /*
         * Get the path to the image in the varmain zip file from the variant name
         * imgType indicates 200 image, 64 image and dim image
         */ 
        private string getImageRelPath(string name, imageType imgType)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (!s_nameToPathDic.ContainsKey(name))
            {
                return null;
            }
            string relPath = s_nameToPathDic[name];
            /**
             * The path stored in the map file is:
             * .\\image\image name\imagemname.png 
             * we need to extract the first two levels path name
             */
            //get relative path
            relPath = relPath.Remove(relPath.LastIndexOf("\\"));
            // get full name with the image name suffixes by image type         
            //Bugfix 49481, 24/5/2012
            String strImgName;
            string imgSuffix = getImgNameSuffix(imgType);
            strImgName = name.Trim() + imgSuffix;
            //end of bugfix 49481, 24/5/2012
            if (string.IsNullOrEmpty(strImgName))
            {
                return null;
            }
            // get full path for variant image
            string fullPath = pathConvertToZipRelPath(relPath + "\\" + strImgName);
            return fullPath;
        }
        
        /*
         * This method get the picture file relative full path from
         * the part generated by WEB upload, so all required information
         * should be there. 
         */
        private string getImageRelPath(Part part, imageType imgType)
        {
            string scriptName = getScriptNameFromPart(part);
            return getImageRelPath(scriptName, imgType);
        }
         
        /// <summary>
        /// convert the path extracted from the map file to the 
        /// relative path of the zip folder.
        /// </summary>
        /// <param name="relPath"></param>
        /// <returns></returns>
        private string pathConvertToZipRelPath(string relPath)
        {
            String relNewPath = relPath.Replace("\\", "/");
            //Get the relative path in the zip file          
            string strParent;
            string strSub;
            strParent = @"./variants";
            strSub = @"";
            // Every occurrence of "./variants" is removed, not only a leading one. For example
            // ".\variants\x\y.xml" becomes "/x/y.xml".
            string fullPath = relNewPath.Replace(strParent, strSub);

            return fullPath;
        }

        /// <summary>
        /// Populate the script xml with tool tips for individual parameters
        /// in the metadata folder.
        /// </summary>
        /// <param name="objScript"></param>
        /// <returns></returns>
        private PnP3dACPScript populateTips(PnP3dACPScript objScript)
        {
            if (null == objScript)
            {
                return null;
            }
            string ldesId = objScript.LDesId;
            // The script object is filled in place and returned, so the caller's instance is
            // changed.
            objScript.LongTip = s_TipColl.getToolTipLongById(ldesId);
            string sdesId = objScript.SDesId;
            objScript.ShortTip = s_TipColl.getToolTipShortById(sdesId);

            for (int i = 0; i < objScript.Params.Count; ++i)
            {
                string strshortdesId = objScript.Params[i].ShortDesId;
                objScript.Params[i].ShortTip = s_TipColl.getToolTipShortById(strshortdesId);

                string strlongdesId = objScript.Params[i].LongDesId;
                objScript.Params[i].LongTip = s_TipColl.getToolTipLongById(strlongdesId);
            }

            return objScript;
        }

        /// <summary>
        /// Given the type of the image and the catalog path, try to get
        /// the preview image from the catalog catalog folder
        /// </summary>
        /// <param name="part"></param>
        /// <param name="imgType"></param>
        /// <returns></returns>
        private Bitmap getCatalogImg(Part part, imageType imgType)
        {
            if (null == part)
            {
                return null;
            }
            string strImgName = part.PartType;
            string partFamilyID = getCatalogPartFamilyID(part);
            string strImgFolderPath = null;
            string strPath;

            string strOrg = getPartOriginalVersion(part);
            string strCatalog = getCatalogName(part);
            // Without both a catalog name and a family ID there is no catalog image, and the
            // script image is used by the caller.
            if (!string.IsNullOrEmpty(strCatalog) && !string.IsNullOrEmpty(partFamilyID))
            {
                string catalogPath = PnP3dContentConfig.GetInstance().getCatalogCPackFolderByName(strCatalog, strOrg);
                string imgPath = getImgRelPathByType(imgType);
                strImgFolderPath = System.IO.Path.Combine(catalogPath, imgPath);
                // If the catalog's image folder is missing, other catalogs are not searched.
                if (false == Directory.Exists(strImgFolderPath))
                {
                    return null;
                }
                else
                {
                    strImgName = part.PartType;
                }
                string strValveBodyFamilyID = null;
                // The property name is converted by the repository before lookup. A present but
                // null value counts as absent.
                if (part.PropertyNames.Contains(part.Repository.ConvertAttributeNameIds(AttributeNameIds.VALVEBODYFAMILYID)))
                {
                    object valveBodyFamilyID = part[part.Repository.ConvertAttributeNameIds(AttributeNameIds.VALVEBODYFAMILYID)];
                    strValveBodyFamilyID = (null == valveBodyFamilyID) ? null : valveBodyFamilyID.ToString();
                }
                string strActFamilyID = null;
                if (part.PropertyNames.Contains(part.Repository.ConvertAttributeNameIds(AttributeNameIds.ACTFAMILYID)))
                {
                    object actFamilyID = part[part.Repository.ConvertAttributeNameIds(AttributeNameIds.ACTFAMILYID)];
                    strActFamilyID = (null == actFamilyID) ? null : actFamilyID.ToString();
                }
                if (string.IsNullOrEmpty(strActFamilyID) && string.IsNullOrEmpty(strValveBodyFamilyID))
                {
                    // For example, Base_020112_200.png
                    string strSuffix = getImgNameSuffix(imgType);
                    strImgName += "_" + partFamilyID  +strSuffix;
                }
                else if (string.IsNullOrEmpty(strActFamilyID))
                {
                    // For example, Valve_2Way_020112_ValveBodyFamily_200.png
                    string strSuffix = getImgNameSuffix(imgType);
                    strImgName += "_" + strValveBodyFamilyID + strSuffix;
                }
                else
                {
                    // For example, Valve_2Way_020112_ValveBodyFamily_ActuatorFamily_200.png
                    string strSuffix = getImgNameSuffix(imgType);
                    // With an actuator ID but no body ID, the body part concatenates as empty,
                    // giving "<type>__<actuator><suffix>".
                    strImgName += "_" + strValveBodyFamilyID + "_" + strActFamilyID + strSuffix;
                }

                strPath = System.IO.Path.Combine(strImgFolderPath, strImgName);
                if (false == File.Exists(strPath))
                {
                    /* try to start the search for other images from the original location
                     * the image was copied from. */
                    StringCollection strParentCatPaths = ContentFolderCache.Find(PnP3dContentConfig.getContentRootPath(), strCatalog);

                    bool bImageFound = false;
                    foreach (string strValidPath in strParentCatPaths)
                    {
                        string strImgExploredPath = System.IO.Path.Combine(strValidPath, imgPath);
                        if(0 == string.Compare(strImgFolderPath, strImgExploredPath, StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        string strImgFilnalPath = System.IO.Path.Combine(strImgExploredPath, strImgName);
                        if (File.Exists(strImgFilnalPath))
                        {
                            bImageFound = true;
                            strPath = strImgFilnalPath;
                            break;
                        }
                    }
                    if (false == bImageFound)
                    {
                        /* no image has been found in the original decendents of the 
                         * creating catalog, finish the search. */
                        return null;
                    }
                }
                return new Bitmap(strPath);
            }
            return null;
        }

        /// <summary>
        /// Only lets the string map file resolve to the types a string dictionary is made of.
        /// </summary>
        private sealed class NameToPathMapBinder : SerializationBinder
        {
            /// <summary>
            /// Type.GetType is called without throwing, so an unresolvable name yields null. Null
            /// and every type outside the list end in the SerializationException below.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                // A serialized Dictionary<string, string> also names its KeyValuePair array and
                // its comparer, so those types have to be allowed as well as the dictionary and
                // string.
                if (null != type &&
                    (type == typeof(Dictionary<string, string>) ||
                     type == typeof(KeyValuePair<string, string>) ||
                     type == typeof(KeyValuePair<string, string>[]) ||
                     type == typeof(string) ||
                     type == EqualityComparer<string>.Default.GetType() ||
                     typeof(StringComparer).IsAssignableFrom(type)))
                {
                    return type;
                }
                throw new SerializationException("Unexpected type in the script map file: " + typeName);
            }
        }

        #endregion


    }
}
