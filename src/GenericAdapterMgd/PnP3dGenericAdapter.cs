/*
 * Supplies drawing paths and preview bitmaps for parts handled by the generic content adapter. The
 * constructor copies the content domain from the shared PnP3dContentConfig. Path lookups ask that
 * singleton for a part's block DWG path from its catalog family ID, catalog name and original
 * version. The preview path is built in a folder derived from that DWG path. getPreviewImage loads
 * it, with a stock image for pipes, and getImage scales it down for the 32 and 64 sizes. Metadata,
 * geometry and sizing-image requests return empty results.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Autodesk.ZenlaTro.PnP3dContentUpgradeMgd;
using Autodesk.ZenlaTro.PnP3dPlantContentUpgradeMgd;
using Autodesk.ZenlaTro.Common;
using Autodesk.ZenlaTro.PartsRepository;
using Color = System.Drawing.Color;
using Autodesk.ZenlaTro.PnP3dAutoCADCPPLib;
using System.IO;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
    public class PnP3dGenericAdapter : PnP3dContentAdapter
    {
        /// <summary>
        /// Calls the virtual getContentInfoFromRegistry so m_strContentDomain is set as soon as the
        /// object exists.
        /// </summary>
        public PnP3dGenericAdapter()
        {
            getContentInfoFromRegistry();
        }

        #region PnP3dContentAdapter Content Handling Methods

        /// <summary>
        /// Returns null for a null part or one without a catalog family ID; otherwise returns the
        /// configuration's path unchecked.
        /// </summary>
        public String getContentDWGPath(Part part)
        {
            if (null == part)
                return null;

            String strPartFamiliyID = getCatalogPartFamilyID(part);
            if (String.IsNullOrEmpty(strPartFamiliyID))
                return null;

            String strCatalogNameOrVersion = getCatalogName(part);
            String strTargetVer = getPartOriginalVersion(part);
            // getCatalogFolderPath repeats this exact call and derives the image folder from its
            // result.
            String strPath = PnP3dContentConfig.GetInstance().getBlkContentDWGPath(
                                            strPartFamiliyID, 
                                            strCatalogNameOrVersion, 
                                            strTargetVer, 
                                            true);

            return strPath;
        }

		/// <summary>
		/// Builds the 200-pixel preview path "&lt;image
		/// folder&gt;&lt;PartType&gt;_&lt;familyID&gt;&lt;suffix&gt;", returning null if the
		/// catalog folder, image folder or family ID is missing. Only valves have their file
		/// checked here.
		/// </summary>
		public String getPreviewImagePath(Part part)
        {
            if (null == part)
                return null;

            String strFolderPath = getCatalogFolderPath(part);
            if (String.IsNullOrEmpty(strFolderPath))
                return null;

            String imgFolderPath = Path.Combine(strFolderPath, getImgRelPathByType(imageType.eImage_200));
            if (!Directory.Exists(imgFolderPath))
                return null;

            String strPartFamiliyID = getCatalogPartFamilyID(part);
            if (String.IsNullOrEmpty(strPartFamiliyID))
                return null;

            // check for valve type to see if we need to fix the wrong image resource
            string strPartType = part.PartType;

            // Folder and part type are joined by plain concatenation, not Path.Combine, so no
            // separator is inserted. Family "F1" of type "Flange" gives image folder + "Flange_F1"
            // + the 200 suffix.
            string strPrefix = imgFolderPath + strPartType;
            strPrefix += "_";//file name guideline
            strPrefix += strPartFamiliyID;
            string strImgSuffix = getImgNameSuffix(imageType.eImage_200);
            String strPath = strPrefix + strImgSuffix;

            // A valve whose own image is missing falls back to "ValveBody" as the type, e.g.
            // "ValveBody_F1" plus suffix. That path is returned without an existence check;
            // getPreviewImage makes one.
            if (strPartType.Equals("Valve") && !File.Exists(strPath))
            {
                // fix wrong image resource
                strImgSuffix = getImgNameSuffix(imageType.eImage_200);
                strPrefix = imgFolderPath + "ValveBody";
                strPrefix += "_";//file name guideline
                strPrefix += strPartFamiliyID;
                strPath = strPrefix + strImgSuffix;
            }

            return strPath;
        }

        /// <summary>
        /// Loads the preview when its file exists, and the caller owns the returned Bitmap. A pipe
        /// without its own file gets the shared "CPP" image from a new PnP3dACPAdapter. Any other
        /// type yields null.
        /// </summary>
        public override Bitmap getPreviewImage(Part part)
        {
            String strPath = getPreviewImagePath(part);
            if (strPath != null && File.Exists(strPath))
            {
                return new Bitmap(strPath);
            }

            // among all generic families, only Pipe has CPP__...png in the img folder.
            String strPartType = part.PartType;
            if (strPartType.Equals("Pipe"))
            {
                return (new PnP3dACPAdapter().getImage("CPP", imageType.eImage_200));
            }
            return null;
        }

        public override Bitmap getSizingImage(Part part)
        {
            return null;
        }

        /// <summary>
        /// eImage_200 returns the preview unchanged, eImage_32 and eImage_64 replace it with a
        /// resized copy, and any other value returns null. A missing preview stays null at every
        /// size.
        /// </summary>
        public override Bitmap getImage(Part part, imageType imgType)
        {
            Bitmap srcImg = getPreviewImage(part);

            switch (imgType)
            {
                case imageType.eImage_200:
                    break;
                case imageType.eImage_32:
                    if (null != srcImg)
                    {
                        // The using disposes the full-size original after the copy is drawn; if
                        // resizing fails the result is null.
                        using (Bitmap orgImg = srcImg)
                        {
                            srcImg = ResizeImage(orgImg, 32, 32);
                        }
                    }
                    break;
                case imageType.eImage_64:
                    if (null != srcImg)
                    {
                        using (Bitmap orgImg = srcImg)
                        {
                            srcImg = ResizeImage(orgImg, 64, 64);
                        }
                    }
                    break;
                default:
                    return null;
            }

            return srcImg;
        }

        /// <summary>
        /// Here the value comes from the CPackAME section of the configuration singleton.
        /// </summary>
        public override void getContentInfoFromRegistry()
        {
            PnP3dContentConfig cfg = PnP3dContentConfig.GetInstance();
            m_strContentDomain = cfg.CPackAME.Domain;
        }

        public override PnP3dACPScript getMetaData(Part part)
        {
            return null;
        }

        public override String getTooltipLong(string scriptname)
        {
            return scriptname;
        }

        public override String getTooltipShort(string scriptname)
        {
            return scriptname;
        }

        public override Dictionary<string, string> getPartGeometryData(Autodesk.ZenlaTro.PartsRepository.Part part)
        {
            return new Dictionary<string, string>();
        }

        public override bool setPartGeometryData(Autodesk.ZenlaTro.PartsRepository.Part part, Dictionary<string, string> @params)
        {
            return false;
        }

        /// <summary>
        /// Copies only the 200-size previews; getImage makes the 32 and 64 versions from them.
        /// </summary>
        public override bool MakePartFamilyImageCopy(
                        String orgPartType,
                        String orgPartFamilyID,
                        String orgCatalogPath,
                        String desPartType,
                        String desPartFamilyID,
                        String desCatalogPath)
        {
            return CopyPartFamilyPreviewImages(orgPartType,
                                        orgPartFamilyID,
                                        orgCatalogPath,
                                        desPartType,
                                        desPartFamilyID,
                                        desCatalogPath,
                                        imageType.eImage_200);
        }

        #endregion

        #region Private
        /// <summary>
        /// Stretches the whole source onto a new bitmap of exactly the requested size with bicubic
        /// interpolation, ignoring aspect ratio, so a 200x100 source becomes a distorted 32x32. Any
        /// exception gives null instead of propagating.
        /// </summary>
        private Bitmap ResizeImage(Bitmap srcImg, int newWidth, int newHeight)
        {
            Bitmap newImage;
            try
            {
                newImage = new Bitmap(newWidth, newHeight); 

                using (Graphics gfxDisplay = Graphics.FromImage(newImage))
                {
                    gfxDisplay.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                    
                    int srcHeight = srcImg.Height;
                    int srcWidth = srcImg.Width;

                    Rectangle sourceRect = new Rectangle(0, 0, srcWidth, srcHeight);
                    Rectangle destRect = new Rectangle(0, 0, newWidth, newHeight);

                    gfxDisplay.DrawImage(srcImg, destRect, sourceRect, GraphicsUnit.Pixel);
                    
                    return newImage;
                }
            }
            catch (Exception)
            {
                newImage = null;
            }

            return newImage;
        }

        /// <summary>
        /// Takes the directory of the part's block DWG file and drops its last four characters,
        /// e.g. "C:\Content\Famabcd" becomes "C:\Content\Fam". The result is returned only if that
        /// folder exists, else null.
        /// </summary>
        private String getCatalogFolderPath(
                        Part part)
        {
            if (null == part)
                return null;

            String strPartFamiliyID = getCatalogPartFamilyID(part);
            if (String.IsNullOrEmpty(strPartFamiliyID))
                return null;

            String strCatalogNameOrVersion = getCatalogName(part);
            String strTargetVer = getPartOriginalVersion(part);
            String strPath = PnP3dContentConfig.GetInstance().getBlkContentDWGPath(
                                            strPartFamiliyID,
                                            strCatalogNameOrVersion,
                                            strTargetVer,
                                            true);
            if (String.IsNullOrEmpty(strPath))
                return null;

            String strCatalogFolder = Path.GetDirectoryName(strPath);
            String strFolderPath = strCatalogFolder.Remove(strCatalogFolder.Length - 4, 4);
            if (!String.IsNullOrEmpty(strFolderPath) && Directory.Exists(strFolderPath))
            {
                return strFolderPath;
            }

            return null;
        }
        #endregion
    }
}
