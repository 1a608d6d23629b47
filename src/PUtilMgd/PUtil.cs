/*
 * Holds the content configuration and resolves where catalogs and block drawings live on disk.
 * GetInstance reads ContentConfig.xml from a content root, which is a registry value, with
 * XmlSerializer. It then expands placeholders and relative paths into absolute ones and caches the
 * result in s_conConfig. Catalog lookups build a search list that starts with a version-specific
 * folder and then covers every folder under the root. ContentFolderCache supplies that list by
 * listing each folder's subfolders once. The registry helpers build key path strings under
 * HKEY_LOCAL_MACHINE, then switch to HKEY_CURRENT_USER for per-user preferences.
 */
#define TRACE

using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.Win32;
using Autodesk.ZenlaTro.Common;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.ContentUpgrade;


namespace Autodesk.ZenlaTro.PnP3dContentMgd
{
  //
  // Configuration common to all content packages
  //
  [Serializable]
  public class PnP3dContentPack
  {
    /// <summary>
    /// Stored relative in the XML. GetInstance prefixes it with the content root by plain
    /// concatenation, because the root has its trailing backslash trimmed.
    /// </summary>
    public string Path;
    public string Domain;

    public PnP3dContentPack()
    {
      this.Path = string.Empty;
      this.Domain = string.Empty;
    }
  }
  //
  // Configuration for conent package COMMON
  //
  [Serializable]
  public class PnP3dContentPackCommon : PnP3dContentPack
  {
		/// <summary>
		/// Filled on the first call to GetEquipmentPackagesPaths and then returned to every caller
		/// and instance unchanged. Later changes to EquipmentFolderPath or to the folder's contents
		/// are not picked up, since nothing in this class resets the list.
		/// </summary>
		static private System.Collections.Generic.List<string> S_EquipmentCatalogPaths = null;
		static private System.Collections.Generic.List<string> S_CustomPartsSpecsPaths = null;

		/// <summary>
		/// These path fields are expanded by ParsePathInCPackCommon when the configuration is
		/// loaded. They start as string.Empty so that fields missing from the XML are not null.
		/// </summary>
		public string NativeContentZipPath;
    public string NativeContentMetadataPath;
		public string NativeContentCustomScriptsPath;
    public string ToolTipXmlPath;
    public string MapFilePath;
    public string ScriptGroupXmlPath;
    public string ScriptInXlsMapPath;
    public string EquipmentFolderPath;
    public string CustomPartsSepcsFolderPath;
		public string ValveImageFolder;
		public string P3dClassImageFolder;
		public string ADPFolder;

		public PnP3dContentPackCommon()
    {
      this.NativeContentZipPath = string.Empty;
      this.NativeContentMetadataPath = string.Empty;
      this.ToolTipXmlPath = string.Empty;
      this.MapFilePath = string.Empty;
      this.ScriptGroupXmlPath = string.Empty;
      this.ScriptInXlsMapPath = string.Empty;
      this.EquipmentFolderPath = string.Empty;
			this.NativeContentCustomScriptsPath = string.Empty;
      this.CustomPartsSepcsFolderPath = string.Empty;
			this.ValveImageFolder = string.Empty;
			this.P3dClassImageFolder = string.Empty;
			this.ADPFolder = string.Empty;
		}

		/// <summary>
		/// Lists only the top level of EquipmentFolderPath. Directory.GetFiles throws if that
		/// folder is missing, and in that case nothing is cached, so the next call retries.
		/// </summary>
		public System.Collections.Generic.List<string> GetEquipmentPackagesPaths() {
			if (null == S_EquipmentCatalogPaths) {
				string[] files = Directory.GetFiles (this.EquipmentFolderPath, "*.peqx");
				S_EquipmentCatalogPaths = new System.Collections.Generic.List<string> ();

				for (int i = 0; i < files.Length; i++) {
					S_EquipmentCatalogPaths.Add (files [i]);
				}
			}

			return S_EquipmentCatalogPaths;
		}

		/// <summary>
		/// Behaves like GetEquipmentPackagesPaths but caches the .pspc files of
		/// CustomPartsSepcsFolderPath in a separate static list.
		/// </summary>
		public System.Collections.Generic.List<string> GetCustomPartSpecPaths () {
			if (null == S_CustomPartsSpecsPaths) {
				string[] files = Directory.GetFiles (this.CustomPartsSepcsFolderPath, "*.pspc");
				S_CustomPartsSpecsPaths = new System.Collections.Generic.List<string> ();

				for (int i = 0; i < files.Length; i++) {
					S_CustomPartsSpecsPaths.Add (files [i]);
				}
			}

			return S_CustomPartsSpecsPaths;
		}
  }
  //
  // Configuration for conent package AME
  //
  [Serializable]
  public class PnP3dContentPackAME : PnP3dContentPack
  {
    public PnP3dContentPackAME()
    {
      this.MEPConfigPath = string.Empty;
    }
    public string MEPConfigPath;
  }

	[Serializable]
	public class PnP3dContentPackDIN : PnP3dContentPack
	{
		public PnP3dContentPackDIN()
		{
		}
	}

	[Serializable]
	public class PnP3dContentPackASME : PnP3dContentPack
	{
		public PnP3dContentPackASME()
		{
		}
	}

	[Serializable]
	public class PnP3dContentPackAWWA : PnP3dContentPack
	{
		public PnP3dContentPackAWWA()
		{
		}
	}


	//
	// content folder cache
	//
	partial class ContentFolderCache {
		/// <summary>
		/// Maps a folder path to its immediate subfolders. A key exists only after GetSubFolders
		/// has listed that folder, and that folder existed at the time.
		/// </summary>
		static Dictionary<string, StringCollection> s_cache = null;

		// Check is specified folder in cache and return result
		public static bool HasFolder (string folder)
		{
			init();
			return s_cache.ContainsKey(folder);
		}

		// Find sub-folders with specified name in root folder and it's subfolders (recursive) and return results
		public static StringCollection Find (string folder, string name)
		{
			StringCollection matches = new StringCollection();
			FindRecursive(folder, name, matches);
			return matches;
		}

		/// <summary>
		/// Drops all cached listings. Later lookups read the disk again, and HasFolder returns
		/// false until folders are listed anew.
		/// </summary>
		public static void clear() {
			s_cache = (new Dictionary<string, StringCollection>());
		}

		// Immediate sub-folders of the folder, listed once and kept in the cache
		public static StringCollection GetSubFolders (string folder)
		{
			init();
			StringCollection subFolders;
			if(!s_cache.TryGetValue(folder, out subFolders)) {
				subFolders = new StringCollection();
				// A missing folder gives an empty collection that is not cached. HasFolder stays
				// false for it, and it is checked again on the next call.
				if(!Directory.Exists(folder)) {
					return subFolders;
				}
				subFolders.AddRange(Directory.GetDirectories(folder));
				s_cache[folder] = subFolders;
			}
			return subFolders;
		}


		private ContentFolderCache ()
		{
		}

		private static void init ()
		{
			if(s_cache == null) {
				s_cache = (new Dictionary<string, StringCollection>());
			}
		}

		// Iterable function to find sub-folders with specified name in root folder and it's subfolders
		private static void FindRecursive (string folder, string name, StringCollection matches)
		{
			foreach(string subDir in GetSubFolders(folder)) {
				DirectoryInfo dir = new DirectoryInfo(subDir);
				// The name comparison ignores case, unlike the cache keys.
				if(string.Compare(dir.Name, name, StringComparison.OrdinalIgnoreCase) == 0) {
					matches.Add(subDir);
				}
				FindRecursive(subDir, name, matches);
			}
		}
	}

	


  //
  // Main class containing configurations for all content pakcages
  //
  public class PnP3dContentConfig
  {
    /// <summary>
    /// Probes write access by writing the current root back into the registry value that
    /// getContentRootPath reads. If the value was absent, this creates it with the application base
    /// folder. Only access and security exceptions give false; other exceptions propagate.
    /// </summary>
    public static bool isLocalPlantContentFolderKeyRW()
    {
      string plantContentKeyPath = null;
      try
      {
        string contentRootPath;
        plantContentKeyPath = getLocalPlantContentFolderKey(RootPathSysVarName);
        if (string.IsNullOrEmpty(plantContentKeyPath))
            return false;
				contentRootPath = getContentRootPath();

				// Write a blank key value to see if the key is Read/Write enabled
				string noPath = "";
				Microsoft.Win32.Registry.SetValue(plantContentKeyPath, noPath, contentRootPath);
        return true;
      }
      catch (System.UnauthorizedAccessException)
      {
        return false;
      }
      catch (System.Security.SecurityException)
      {
        return false;
      }
    }

		public static void clearFoldersCache ()
		{
			ContentFolderCache.clear();
		}

		/// <summary>
		/// Reloads when reInit is set or nothing is cached yet. If ContentConfig.xml is missing or
		/// cannot be read, a default configuration is returned without caching it, so the next call
		/// tries to load again. A reload replaces the cached instance, and objects returned earlier
		/// keep their old paths.
		/// </summary>
		public static PnP3dContentConfig GetInstance (bool reInit)
    {
      if (reInit || null == s_conConfig)
      {
        s_conConfig = PnP3dContentConfig.FromXml(PnP3dContentConfig.getConfigFilePath());
        if (null != s_conConfig)
        {
          //Converting relative paths in config file to Absolute paths
          string contentRootPath = PnP3dContentConfig.getContentRootPath();
          // ContentRootPath is marked XmlIgnore, so it is never read from the file and must be set
          // here before the concatenations below.
          s_conConfig.ContentRootPath = contentRootPath;
        
          // Only MEPConfigPath is prefixed directly. Its placeholders, if any, are not expanded.
          string ameConfigPath = s_conConfig.ContentRootPath + s_conConfig.CPackAME.MEPConfigPath;
          s_conConfig.CPackAME.MEPConfigPath = ameConfigPath;

          string cpackcommonNativeContentZipPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.NativeContentZipPath);
          s_conConfig.CPackCommon.NativeContentZipPath = cpackcommonNativeContentZipPath;
  
          string cpackcommonNativeContentMetadataPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.NativeContentMetadataPath);
          s_conConfig.CPackCommon.NativeContentMetadataPath = cpackcommonNativeContentMetadataPath;

          string cpackcommonToolTipXmlPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.ToolTipXmlPath);
          s_conConfig.CPackCommon.ToolTipXmlPath = cpackcommonToolTipXmlPath;

          string cpackcommonMapFilePath = ParsePathInCPackCommon(s_conConfig.CPackCommon.MapFilePath);
          s_conConfig.CPackCommon.MapFilePath = cpackcommonMapFilePath;

          string cpackcommonScriptGroupXmlPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.ScriptGroupXmlPath);
          s_conConfig.CPackCommon.ScriptGroupXmlPath = cpackcommonScriptGroupXmlPath;

          string cpackcommonScriptInXlsMapPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.ScriptInXlsMapPath);
          s_conConfig.CPackCommon.ScriptInXlsMapPath = cpackcommonScriptInXlsMapPath;

          string cpackcommonNativeContentCustomScriptsPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.NativeContentCustomScriptsPath);
          s_conConfig.CPackCommon.NativeContentCustomScriptsPath = cpackcommonNativeContentCustomScriptsPath;

          string cpackcommonEquipmentFolderPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.EquipmentFolderPath);
          s_conConfig.CPackCommon.EquipmentFolderPath = cpackcommonEquipmentFolderPath;

          string cpackcommonCustomPartsSepcsFolderPath = ParsePathInCPackCommon(s_conConfig.CPackCommon.CustomPartsSepcsFolderPath);
          s_conConfig.CPackCommon.CustomPartsSepcsFolderPath = cpackcommonCustomPartsSepcsFolderPath;

					string cpackcommonADPFolder = ParsePathInCPackCommon (s_conConfig.CPackCommon.ADPFolder);
					s_conConfig.CPackCommon.ADPFolder = cpackcommonADPFolder;

					string cpackcommonValveImageFolderPath = ParsePathInCPackCommon (s_conConfig.CPackCommon.ValveImageFolder);
					s_conConfig.CPackCommon.ValveImageFolder = cpackcommonValveImageFolderPath;

					string cpackcommonP3dClassImageFolderPath = ParsePathInCPackCommon (s_conConfig.CPackCommon.P3dClassImageFolder);
					s_conConfig.CPackCommon.P3dClassImageFolder = cpackcommonP3dClassImageFolderPath;

					// The Path of each of the five packs is stored relative and becomes absolute
					// here. This runs once per load, since a second pass would prefix the root
					// twice.
					System.Collections.Generic.List<PnP3dContentPack> listCPak = new System.Collections.Generic.List<PnP3dContentPack>();
          listCPak.Add(s_conConfig.CPackCommon);
          listCPak.Add(s_conConfig.CPackAME);
          listCPak.Add(s_conConfig.CPackASME);
          listCPak.Add(s_conConfig.CPackDIN);
          listCPak.Add(s_conConfig.CPackAWWA);
					for (int i = 0; i < listCPak.Count; i++)
          {
            string path = listCPak[i].Path;
            string newPath = s_conConfig.ContentRootPath + path;
            listCPak[i].Path = newPath;
          }
        }
        else
        {
          return new PnP3dContentConfig();
        }
      }
      return s_conConfig;
    }

    public static PnP3dContentConfig GetInstance()
    {
      return GetInstance(false);
    }

    /// <summary>
    /// The registry value name is PLANTCONTENTFOLDER under the product's Variables key in
    /// HKEY_LOCAL_MACHINE. Registry.GetValue returns null when the key is missing, which falls back
    /// to the application base folder. A missing value gives that same default. Trailing
    /// backslashes are trimmed, so "C:\Content\" becomes "C:\Content".
    /// </summary>
    public static string getContentRootPath()
    {
      string value = getLocalPlantContentFolderKey(RootPathSysVarName);
      if (string.IsNullOrEmpty(value))
        return string.Empty;

      DefaultContentRootPath = AppDomain.CurrentDomain.BaseDirectory;
			object obj = Microsoft.Win32.Registry.GetValue(value, "", DefaultContentRootPath);
			return (obj == null) ? DefaultContentRootPath : obj.ToString().TrimEnd(new char[] { '\\' });
    }

    public static void setContentRootPath(string ContentRootPath)
    {
      setPlantContentFolder(ContentRootPath);
    }

		public static string getConfigFilePath() {
			return Path.Combine(PnP3dContentConfig.getContentRootPath(), PnP3dContentConfig.ConfigFileXmlNameRAW);
		}

		/// <summary>
		/// The string written here becomes what getContentRootPath returns next. The cached
		/// configuration is not reloaded by this call.
		/// </summary>
		public static void setPlantContentFolder(string ContentConfigFilePath)
    {
      string value = getLocalPlantContentFolderKey(RootPathSysVarName);
      if (!string.IsNullOrEmpty(value))
      {
        Microsoft.Win32.Registry.SetValue(value, "", ContentConfigFilePath);
        if (s_catalogPathMap != null)
          s_catalogPathMap.Clear();
      }
    }

    /// <summary>
    /// Takes the machine version key and swaps its "HKEY_LOCAL_MACHINE" prefix for
    /// "HKEY_CURRENT_USER". It then appends the unnamed profile's Preferences path. For example,
    /// "HKEY_LOCAL_MACHINE\X" becomes "HKEY_CURRENT_USER\X\Profiles\&lt;&lt;Unnamed
    /// Profile&gt;&gt;\Preferences".
    /// </summary>
    public static string getPreferencesKey()
    {
      string SlashSign = @"\";
      string CurrentVerIDKEY = getCurrentVerIDKey(Microsoft.Win32.Registry.LocalMachine);
      if (string.IsNullOrEmpty(CurrentVerIDKEY))
        return string.Empty;
      string value = CurrentVerIDKEY.Replace(Microsoft.Win32.Registry.LocalMachine.ToString(), Microsoft.Win32.Registry.CurrentUser.ToString()) + SlashSign + "Profiles" + SlashSign + "<<Unnamed Profile>>" + SlashSign + "Preferences";
      return value;
    }

    public static string getConfigFileXmlNameRAW()
    {
      return PnP3dContentConfig.ConfigFileXmlNameRAW;
    }

    public static string getRootPathSysVarName()
    {
      return PnP3dContentConfig.RootPathSysVarName;
    }

    private PnP3dContentConfig()
    {
      this.CPackAME = new PnP3dContentPackAME();
      this.CPackCommon = new PnP3dContentPackCommon();
			this.CPackASME = new PnP3dContentPackASME ();
			this.CPackDIN = new PnP3dContentPackDIN ();
			this.CPackAWWA = new PnP3dContentPackAWWA ();
		}

    /// <summary>
    /// StreamWriter overwrites any existing file at the path. The result has no ContentRootPath
    /// element because that field is XmlIgnore.
    /// </summary>
    public void ToXml(string path)
    {
      try
      {
        XmlSerializer ser = new XmlSerializer(typeof(PnP3dContentConfig));
        using (StreamWriter textWriter = new StreamWriter(path))
        {
          ser.Serialize(textWriter, this);
        }
      }
      catch (Exception e)
      {
        throw e;
      }
    }

    private static string getAecbPartBase60Key()
    {
      string preferenceKey = PnP3dContentConfig.getPreferencesKey();
      if (string.IsNullOrEmpty(preferenceKey))
        return string.Empty;
      return preferenceKey + "\\AecbPartBase60";
    }

    private static string getLocalPlantContentFolderKey(string sysVarName)
    {
      Microsoft.Win32.RegistryKey machineKey = Microsoft.Win32.Registry.LocalMachine;
      string productRegRoot = Autodesk.ZenlaTro.Common.RegUtils.GetGlobalProductRegRoot();
      
      // The result is a full key path string such as
      // "HKEY_LOCAL_MACHINE\<root>\Variables\PLANTCONTENTFOLDER", in the form Registry.GetValue
      // and SetValue expect.
      string key = string.Format("{0}\\{1}\\Variables\\{2}", machineKey, productRegRoot, sysVarName);
      return key;
    }

    public static string getCurrentVerIDKey(Microsoft.Win32.RegistryKey BaseKey)
    {
      string SlashSign = @"\";
      string productRegRoot = Autodesk.ZenlaTro.Common.RegUtils.GetMachineProductRegRoot();
      return BaseKey + SlashSign + productRegRoot;
    }

    /// <summary>
    /// Returns the AcadLocation registry value when it is non-empty. Otherwise, or after a
    /// security, IO or access error, it returns the folder containing the executing assembly.
    /// </summary>
    public static string getPlant3DAppLocation()
    {
      string location = null;
      try
      {
        Microsoft.Win32.RegistryKey leMachine = Microsoft.Win32.Registry.LocalMachine;
        string machinePath = getCurrentVerIDKey(leMachine);

        object obj = null;
        if (!string.IsNullOrEmpty(machinePath))
        {
          obj = Microsoft.Win32.Registry.GetValue(machinePath, "AcadLocation", "");
          if (obj != null && !string.IsNullOrEmpty(obj.ToString()))
          {
            location = obj.ToString();
            return location;
          }
        }
      }
      catch (System.Security.SecurityException)
      {
      }
      catch (IOException)
      {
      }
      catch (UnauthorizedAccessException)
      {
      }
      location = System.Reflection.Assembly.GetExecutingAssembly().Location;
      location = new FileInfo(location).Directory.ToString();
      return location;
    }

    /// <summary>
    /// The order sets the lookup priority. The version subfolder and its whole tree come first,
    /// followed by every other folder under the root. The root itself is not in the list. Walking
    /// the tree also fills ContentFolderCache for every folder visited, which HasFolder relies on
    /// later.
    /// </summary>
    public List<string> getAvailableCPackPaths(string version)
    {
      List<string> paths = new List<string>();
      string contentRootPath = getContentRootPath();
      
      if (!string.IsNullOrEmpty(version))
      {
        string folderName = Autodesk.ZenlaTro.ContentUpgrade.ContentVersion.GetSubfolderNameForVersion(version);
        string folderPath = Path.Combine(contentRootPath, folderName);
        if (Directory.Exists(folderPath))
        {
          paths.Add(folderPath);
          CollectSubfolders(folderPath, paths);
        }
      }

      CollectSubfolders(contentRootPath, paths);
      
      return paths;
    }

    /// <summary>
    /// Returns the first search folder whose child named CatalogName has been listed in the folder
    /// cache. For example, with root "C:\Content" and version folder "V2", "C:\Content\V2\CPak
    /// ASME" is tried before other folders. Returns string.Empty when nothing is found.
    /// </summary>
    public string getCatalogCPackFolderByName(string CatalogName, string version)
    {
      if (string.IsNullOrEmpty(CatalogName))
      {
        return string.Empty;
      }

      // try to get content path for specific version
      string selectedPath = string.Empty;
      List<string> searchPaths = new List<string>(this.getAvailableCPackPaths(version));
      foreach(string contentsFolderPath in searchPaths) {
        string catalogPath = Path.Combine(contentsFolderPath, CatalogName);
        if(ContentFolderCache.HasFolder(catalogPath)) {
          selectedPath = catalogPath;
          break;
        }
      }
      return selectedPath;
    }

    public string getBlkContentDWGPath(string PartFamiyId, string CatalogName, string version, bool bChecked)
    {
      return this.getBlkContentDWGPathHelper(PartFamiyId, CatalogName, version, bChecked);
    }

    /// <summary>
    /// This overload checks that the drawing exists before returning it.
    /// </summary>
    public string getBlkContentDWGPath(string PartFamiyId, string CatalogName, string version)
    {
      bool bChecked = true;
      return this.getBlkContentDWGPathHelper(PartFamiyId, CatalogName, version, bChecked);
    }

    /// <summary>
    /// Strips the "HKEY_CURRENT_USER\" prefix to get a subkey path relative to HKEY_CURRENT_USER,
    /// then appends AecbPartBase60. It returns true only when that key opens, and closes the key
    /// again straight away.
    /// </summary>
    public bool ContainsNeededRegistryInfo()
    {
      string SlashSign = @"\";
      string KeyPath = PnP3dContentConfig.getPreferencesKey();
      if (string.IsNullOrEmpty(KeyPath))
      {
        return false;
      }
      string value = (KeyPath.Replace(Microsoft.Win32.Registry.CurrentUser.ToString() + SlashSign, "") + SlashSign) + "AecbPartBase60";
      Microsoft.Win32.RegistryKey AecbPartBase60Key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(value);
      if (null == AecbPartBase60Key)
      {
        return false;
      }
      AecbPartBase60Key.Close();
      return true;
    }

    /// <summary>
    /// Returns null both for a missing file and for any deserialization error. GetInstance then
    /// falls back to defaults.
    /// </summary>
    private static PnP3dContentConfig FromXml(string path)
    {
      if (!File.Exists(path))
        return null;
      
			PnP3dContentConfig app = null;
      try
      {
        XmlSerializer ser = new XmlSerializer(typeof(PnP3dContentConfig));
        using (StreamReader textReader = new StreamReader(path))
        {
          app = (PnP3dContentConfig)ser.Deserialize(textReader);
        }
      }
      catch (Exception)
      {
        return null;
      }
      return app;
    }

    /// <summary>
    /// Placeholders are replaced in this order: language, install folder, content root. A result
    /// starting with "\CPAK COMMON\" in any case is then treated as root-relative. For example,
    /// with language "en-US", "\CPak Common\%LANG%\Tips.xml" becomes "C:\Content\CPak
    /// Common\en-US\Tips.xml" when the root is "C:\Content".
    /// </summary>
    private static string ParsePathInCPackCommon(string path)
    {
      string LangSign = "%LANG%";
      string InstallDir = "%INSTALLDIR%";
      string newDir = "%CONTENTROOT%";
      string cpackfolderPattern = "\\CPAK COMMON\\";
      string newPath;

			string newLanguage = Autodesk.ZenlaTro.Common.RegUtils.ProductUILanguage;
			string tmpPath = path.Replace(LangSign, newLanguage);

			string AcadLocation = RegUtils.GetHKLMAcadRegKeyValueString(null, "AcadLocation");
			string tmpPath2 = tmpPath.Replace(InstallDir, AcadLocation);

			string ContentRootPath = PnP3dContentConfig.getContentRootPath();
			string tmpPath1 = tmpPath2.Replace(newDir, ContentRootPath);

			newPath = tmpPath1;
			string tmpNewPath = newPath.ToUpper();
      if (tmpNewPath.StartsWith(cpackfolderPattern))
        newPath = ContentRootPath + newPath;
			return newPath;
    }

    /// <summary>
    /// The Contains check skips folders already gathered. A version subtree added first is
    /// therefore not walked a second time when the root's subfolders are collected.
    /// </summary>
    private void CollectSubfolders(string contentFolderPath, List<string> paths)
    {
      foreach (string folder in ContentFolderCache.GetSubFolders(contentFolderPath))
      {
        if (!paths.Contains(folder))
        {
          paths.Add(folder);
          CollectSubfolders(folder, paths);
        }
      }
    }

    /// <summary>
    /// The drawing is "&lt;PartFamiyId&gt;.dwg" in the "DWG" subfolder of the catalog folder, for
    /// example "C:\Content\CPak ASME\DWG\abc.dwg". With bChecked false, the preferred path is
    /// returned without checking the file. Otherwise only an existing file is returned. If no path
    /// is found, every folder under the root named CatalogName, compared ignoring case, is tried.
    /// An empty CatalogName matches no folder, so the result is null.
    /// </summary>
    private string getBlkContentDWGPathHelper(string PartFamiyId, string CatalogName, string version, bool bChecked)
    {
      if (string.IsNullOrEmpty(PartFamiyId))
      {
        return null;
      }
      string path = null;
      string dwgPart = PartFamiyId + ".dwg";
      string partSource = "DWG";
      string preferredPath = null;
      if (!string.IsNullOrEmpty(CatalogName))
      {
        string val = this.getCatalogCPackFolderByName(CatalogName, version);
        if (!string.IsNullOrEmpty(val) && ContentFolderCache.HasFolder(val))
        {
          if (!bChecked) 
          {
            path = Path.Combine(val, partSource, dwgPart);
          }
          else
          {
            preferredPath = Path.Combine(val, partSource, dwgPart);
            if (File.Exists(preferredPath))
              path = preferredPath;
          }
        }
      }

      if (string.IsNullOrEmpty(path))
      {
        // path not found in preferred folder - look in all content folders
        StringCollection matches = ContentFolderCache.Find(PnP3dContentConfig.getContentRootPath(), CatalogName);
        foreach(string contentsFolderPath in matches) {
          string tempPath = Path.Combine(Path.Combine(contentsFolderPath, partSource), dwgPart);
          // Compared ignoring case because the path built from the search results may differ in
          // case from the one built from CatalogName.
          if (preferredPath != null && string.Compare(preferredPath, tempPath, StringComparison.OrdinalIgnoreCase) == 0)
            // skip preferred folder search - it's already searched
            continue;
          if (File.Exists(tempPath))
          {
            path = tempPath;
            break;
          }
        }
      }
      // Every path found by the fallback search already exists, so the file check matters only for
      // the preferred path.
      if (!string.IsNullOrEmpty(path) && (!bChecked || File.Exists(path)))
        return path;
      return null;
    }

    public PnP3dContentPackAME CPackAME;
    public PnP3dContentPackCommon CPackCommon;
		public PnP3dContentPackASME CPackASME;
		public PnP3dContentPackDIN CPackDIN;
		public PnP3dContentPackAWWA CPackAWWA;

		private static string RootPathSysVarName = "PLANTCONTENTFOLDER";
    private static string AMEConfigValueName = "ConfigPath";
    //Xml File name
    private static string ConfigFileXmlNameRAW = "ContentConfig.xml";

    /// <summary>
    /// Not serialized. It is filled by GetInstance from the registry on each load, so saved XML
    /// never fixes the root.
    /// </summary>
    [XmlIgnore]
    public string ContentRootPath;
    private static string DefaultContentRootPath = "";
    private static string DefaultConfigPath = "";
    /// <summary>
    /// The configuration cached by GetInstance. It stays null while loading fails.
    /// </summary>
    private static PnP3dContentConfig s_conConfig = null;
    private static Dictionary<string, string> s_catalogPathMap = null;
    private static string s_CurrentLanguage = "en-US";
  }
}
