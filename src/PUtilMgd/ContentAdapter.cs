/*
 * Maps piping parts to their content files and images through an abstract adapter. The static
 * helpers read a part's catalog name and catalog family ID, choosing the property by the
 * repository type. Subclasses supply previews, sizing images, metadata, tooltips and geometry. The
 * protected helpers turn an imageType into a size subfolder and a file-name suffix.
 * CopyPartFamilyPreviewImages uses both to copy one family's images between two catalog folders.
 * The content root is read and written through PnP3dContentConfig, which stores it in the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Autodesk.ZenlaTro.PartsRepository;

namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
	//
	// Adapter class for PnP3d - content mapping
	//
  public abstract class PnP3dContentAdapter
  {
    /// <summary>
    /// Shared by all instances. The first adapter constructed sets it to ThumbnailCallback, which
    /// returns false, so a thumbnail request given this delegate is never aborted.
    /// </summary>
    public static Image.GetThumbnailImageAbort thumbCallback = null;
		public string m_strContentDomain;

    public PnP3dContentAdapter()
    {
      if (thumbCallback == null)
      {
        thumbCallback = ThumbnailCallback;
      }
    }

    public static string getContentRootPath()
    {
      return PnP3dContentConfig.getContentRootPath();
    }

    /// <summary>
    /// Writes the registry value that getContentRootPath reads. Configuration already cached by
    /// PnP3dContentConfig keeps its old absolute paths until GetInstance(true) reloads it.
    /// </summary>
    public static void setContentRootPath(string ContentRootPath)
    {
      PnP3dContentConfig.setContentRootPath(ContentRootPath);
    }

    /// <summary>
    /// Catalog parts take their repository name, and specification parts take their CatalogId
    /// property. The specification check runs second, so a type string containing both markers
    /// yields CatalogId. Returns null for a null part, a missing CatalogId, a type matching neither
    /// marker, or an empty result.
    /// </summary>
    public static string getCatalogName(Part part)
    {
      if (part == null)
        return null;
      string catalogName = null;

      string RepositoryType = part.Repository.Type;
      if (RepositoryType.Contains("PipePartCatalog"))
      {
        catalogName = part.Repository.Name;
      }

			RepositoryType = part.Repository.Type;
			if (RepositoryType.Contains("PipePartSpecification")) {
				string key = "CatalogId";
				if (!part.PropertyNames.Contains (key))
					return null;
				catalogName = part[key].ToString ();
			}

      if (string.IsNullOrEmpty(catalogName))
        return null;
       
      return catalogName;
    }

    /// <summary>
    /// Catalog parts read PartFamilyId. Specification parts need both CatalogId and
    /// CatalogPartFamilyId and read the latter. Returns null when the part is null, a required
    /// property is missing, the type matches neither marker, or the value is null or renders as
    /// empty.
    /// </summary>
    public static string getCatalogPartFamilyID(Part part)
    {
      if (part == null)
        return null;
      	object partFamilyID = null;

			string RepositoryType = part.Repository.Type;
			if (RepositoryType.Contains ("PipePartCatalog")) {
				if (!part.PropertyNames.Contains ("PartFamilyId"))
					return null;
				partFamilyID = part ["PartFamilyId"];
			}

			RepositoryType = part.Repository.Type;
			if (RepositoryType.Contains ("PipePartSpecification")) {
				string catalogIdParam = "CatalogId";
				string catalogPartFamilyIdParam = "CatalogPartFamilyId";
				if (part.PropertyNames.Contains (catalogIdParam) && part.PropertyNames.Contains (catalogPartFamilyIdParam)) {
					partFamilyID = part [catalogPartFamilyIdParam];
				} else {
					return null;
				}
			}

      string partFamilyIdStr = (null == partFamilyID) ? null : partFamilyID.ToString();
      if (string.IsNullOrEmpty(partFamilyIdStr))
      {
        return null;
      }
      return partFamilyIdStr;
    }

    /// <summary>
    /// A null part gives string.Empty rather than null.
    /// </summary>
    public static string getPartOriginalVersion(Part part)
    {
      if (null != part)
        return part.Version;

      return string.Empty;
    }

    public static bool ThumbnailCallback()
    {
      return false;
    }

    /// <summary>
    /// Each value selects both a size subfolder and a file-name suffix. eDimImage and eImage_e have
    /// no subfolder, so their files sit directly in the catalog folder.
    /// </summary>
    public enum imageType
    {
      eDimImage,
      eImage_200,
      eImage_32,
      eImage_64,
      eImage_e
    }

    /// <summary>
    /// Returns the folder name with a trailing separator, for example "64\" on Windows for
    /// eImage_64. eDimImage and eImage_e give an empty string.
    /// </summary>
    protected string getImgRelPathByType(imageType imgType)
    {
      string relPath = string.Empty;

      switch (imgType)
      {
        case imageType.eImage_32:
          relPath = "32" + Path.DirectorySeparatorChar;
          break;
        case imageType.eImage_64:
          relPath = "64" + Path.DirectorySeparatorChar;
          break;
        case imageType.eImage_200:
          relPath = "200" + Path.DirectorySeparatorChar;
          break;
      }

      return relPath;
    }

    /// <summary>
    /// The suffix includes the .png extension and forms the tail of the search pattern used when
    /// copying, for example "_64.png".
    /// </summary>
    protected string getImgNameSuffix(imageType imgType)
    {
      string suffix = string.Empty;

      switch(imgType) {
        case imageType.eImage_e:
          suffix = "e.png";
          break;
        case imageType.eImage_200:
          suffix = "_200.png";
          break;
        case imageType.eImage_32:
          suffix = "_32.png";
          break;
        case imageType.eImage_64:
          suffix = "_64.png";
          break;
				case imageType.eDimImage:
					suffix = "_640.png";
					break;

			}

      return suffix;
    }

		// Should be overriden
		abstract public Bitmap getPreviewImage (Part part);
		abstract public Bitmap getSizingImage (Part part);

		abstract public Bitmap getImage (Part part, imageType imgType);

		abstract public void getContentInfoFromRegistry ();

		abstract public PnP3dACPScript getMetaData (Part part);


		abstract public string getTooltipLong (string scriptname);

		// Should be overriden
		abstract public string getTooltipShort (string scriptname);


    abstract public Dictionary<string, string> getPartGeometryData(Part part);

    abstract public bool setPartGeometryData(Part part, Dictionary<string, string> @params);

		abstract public bool MakePartFamilyImageCopy (string orgPartType, string orgPartFamilyID,
																									string orgCatalogPath, string desPartType, string desPartFamilyID,
																									string desCatalogPath);

		/// <summary>
		/// Returns false unless all four names are non-empty, both catalog files exist and both
		/// image folders exist. The result is true even when no file matched. Both image folders
		/// are the catalog path without its extension plus the size subfolder.
		/// </summary>
		protected bool CopyPartFamilyPreviewImages(string orgPartType, string orgPartFamilyID, string orgCatalogPath, 
                                               string desPartType, string desPartFamilyID, string desCatalogPath,
                                               imageType imgType)
    {
      if (!string.IsNullOrEmpty(orgPartType) && !string.IsNullOrEmpty(orgPartFamilyID) &&
          !string.IsNullOrEmpty(desPartType) && !string.IsNullOrEmpty(desPartFamilyID) &&
          File.Exists(orgCatalogPath) && File.Exists(desCatalogPath))
      {
        string relPath = getImgRelPathByType(imgType);
      
        string catalogFolder = Module1.StripCatalogExtension(orgCatalogPath);
        string catalogFolderDest = Module1.StripCatalogExtension(desCatalogPath);
        string orgImgFolder = Path.Combine(catalogFolder, relPath);
        string desImgFolder = Path.Combine(catalogFolderDest, relPath);
        
        if (Directory.Exists(orgImgFolder) && Directory.Exists(desImgFolder))
        {
          // Lowercasing both IDs before building the pattern and the new names means copied files
          // always carry a lowercase destination family ID.
          orgPartFamilyID = orgPartFamilyID.ToLower();
          desPartFamilyID = desPartFamilyID.ToLower();

          DirectoryInfo dir = new DirectoryInfo(orgImgFolder);
          string pattern = getImgNameSuffix(imgType);
          // For type "Valve", ID "ab12" and eImage_64, the pattern is "Valve_ab12*_64.png", which
          // matches every image of that family at that size.
          string searchPattern = orgPartType + "_" + orgPartFamilyID + "*" + pattern;

          FileInfo[] files = dir.GetFiles(searchPattern);

          for (int i = 0; i < files.Length; i++)
          {
            FileInfo fl = files[i];
            string orgName = fl.Name;
            // The prefix is the type, an underscore and the family ID. For example, "Valve" and
            // "ab12" give a length of 10, so "Valve_ab1203_64.png" keeps "03_64.png". With
            // destination "Tee" and "cd34", that becomes "Tee_cd3403_64.png".
            int prefixLen = orgPartType.Length + orgPartFamilyID.Length + 1;
            string sfxName = orgName.Substring(prefixLen);
            string desName = desPartType + "_" + desPartFamilyID + sfxName;
            string destImageName = Path.Combine(desImgFolder, desName);
            // File.Copy without overwrite throws IOException when the target name exists, which
            // ends the loop with the earlier files already copied.
            File.Copy(fl.FullName, destImageName);
          }
          return true;
        }

        return false;
      }
      return false;
    }
  }
}
