/*
 * Checks how the content configuration and the content manager resolve folders, files and registry
 * keys under the test content root. xUnit makes a new instance of the class for each test, so the
 * constructor runs first every time. The tests share the singleton from
 * PnP3dContentConfig.GetInstance. The tests expect GetInstance(true) to read the config again from
 * the current content root. For that reason, a test that points the root somewhere else must point
 * it back and reload before it ends, as the second test does in its finally block. Some expected
 * paths are joined with '/' as the config gives them, others with Path.Combine.
 */
using System.IO;
using System.Text.RegularExpressions;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Microsoft.Win32;
using Xunit;

namespace PnP3dContentMgd.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// The CatA catalog under the 2024 version subfolder, which the DWG tests expect as the
        /// preferred copy of that catalog for version 2024.
        /// </summary>
        private static readonly string s_catA = Path.Combine(TestContent.Root, "2024", "CatA");

        public ConfigTests()
        {
            // Runs before every test, because xUnit builds a fresh instance per test.
            TestContent.Ensure();
        }

        [Fact]
        public void ContentConfig_IsReadFromTheContentRootWithItsTokensAndPackPathsResolved()
        {
            // Passing true is expected to reread ContentConfig.xml from the current content root,
            // so the asserts below see its resolved values rather than whatever an earlier test
            // left in the singleton.
            PnP3dContentConfig config = PnP3dContentConfig.GetInstance(true);

            Assert.Equal(TestContent.Root, PnP3dContentAdapter.getContentRootPath());
            Assert.Equal(Path.Combine(TestContent.Root, "ContentConfig.xml"), PnP3dContentConfig.getConfigFilePath());
            Assert.Equal(TestContent.Metadata, config.CPackCommon.NativeContentMetadataPath);
            // The tooltip file is expected under a language folder, en-US, inside the common pack
            // folder, with its parts joined by '/'.
            Assert.Equal(TestContent.Common + "/en-US/variants.xml", config.CPackCommon.ToolTipXmlPath);
            // The ADP folder sits under the install location that getPlant3DAppLocation reports in
            // ProductRegistryInformation.
            Assert.Equal(TestContent.Install + "/ADP", config.CPackCommon.ADPFolder);
            Assert.Equal(TestContent.Common, config.CPackCommon.Path);
            Assert.Equal(TestContent.Root + "/CPak AWWA", config.CPackAWWA.Path);
            Assert.Equal(TestContent.Root + "/CPak AME/MEPConfig.xml", config.CPackAME.MEPConfigPath);

            string saved = Path.Combine(TestContent.Root, "saved-config.xml");
            // The saved XML is expected to hold the resolved metadata path. ToXml is expected to
            // throw DirectoryNotFoundException when the target folder does not exist, so it does
            // not create folders.
            config.ToXml(saved);
            Assert.Contains("<NativeContentMetadataPath>" + TestContent.Metadata + "</NativeContentMetadataPath>", File.ReadAllText(saved));
            Assert.Throws<DirectoryNotFoundException>(() => config.ToXml(Path.Combine(TestContent.Root, "no-folder", "config.xml")));
        }

        [Fact]
        public void ContentConfig_WithoutTheOptionalCommonFoldersStillLoads()
        {
            string otherRoot = Path.Combine(TestContent.Root, "other-root");
            // Copies the current config with four optional elements removed. The pattern matches
            // an opening tag from the list, any text, and the same closing tag through the
            // back-reference \1, and each match is replaced by nothing.
            TestContent.Write(otherRoot, "ContentConfig.xml", Regex.Replace(File.ReadAllText(PnP3dContentConfig.getConfigFilePath()),
                "<(CustomPartsSepcsFolderPath|ValveImageFolder|P3dClassImageFolder|ADPFolder)>.*</\\1>", ""));
            // The finally block puts the root back and reloads, so later tests that call
            // GetInstance without true read the shared content again.
            PnP3dContentAdapter.setContentRootPath(otherRoot);
            try
            {
                PnP3dContentPackCommon common = PnP3dContentConfig.GetInstance(true).CPackCommon;

                // The metadata path is still derived, now under the new root, while the removed
                // folders come back as empty strings rather than null.
                Assert.Equal(Path.Combine(otherRoot, "CPak Common", "metadata"), common.NativeContentMetadataPath);
                Assert.Equal(string.Empty, common.ValveImageFolder);
                Assert.Equal(string.Empty, common.ADPFolder);
            }
            finally
            {
                PnP3dContentAdapter.setContentRootPath(TestContent.Root);
                PnP3dContentConfig.GetInstance(true);
            }
        }

        [Fact]
        public void ProductRegistryInformation()
        {
            PnP3dContentConfig config = PnP3dContentConfig.GetInstance();
            string preferences = PnP3dContentConfig.getPreferencesKey();
            // Starts with no preferences key, and the false argument keeps this from throwing when
            // the key is absent. DeleteSubKeyTree takes a path relative to the hive, so the
            // Substring drops the hive name plus its backslash: Name.Length + 1 covers
            // "HKEY_CURRENT_USER\".
            Registry.CurrentUser.DeleteSubKeyTree(preferences.Substring(Registry.CurrentUser.Name.Length + 1), false);

            Assert.Equal(TestContent.ProductKey, PnP3dContentConfig.getCurrentVerIDKey(Registry.LocalMachine));
            // The preferences key is the product key moved to HKEY_CURRENT_USER, with the unnamed
            // profile's Preferences path added.
            Assert.Equal(TestContent.ProductKey.Replace("HKEY_LOCAL_MACHINE", "HKEY_CURRENT_USER") + @"\Profiles\<<Unnamed Profile>>\Preferences", preferences);
            Assert.False(config.ContainsNeededRegistryInfo());
            // Registry.SetValue creates the AecbPartBase60 subkey with an empty default value, and
            // the test expects that subkey alone to satisfy ContainsNeededRegistryInfo.
            Registry.SetValue(preferences + @"\AecbPartBase60", "", "");
            Assert.True(config.ContainsNeededRegistryInfo());
            Assert.True(PnP3dContentConfig.isLocalPlantContentFolderKeyRW());
            Assert.Equal(TestContent.Install, PnP3dContentConfig.getPlant3DAppLocation());
            Assert.Equal("ContentConfig.xml", PnP3dContentConfig.getConfigFileXmlNameRAW());
            Assert.Equal("PLANTCONTENTFOLDER", PnP3dContentConfig.getRootPathSysVarName());
        }

        [Fact]
        public void CatalogFolder_UnderTheVersionSubfolderComesFirst()
        {
            PnP3dContentConfig config = PnP3dContentConfig.GetInstance();

            // For version 2024 the version subfolder is listed first. With no version, the Other
            // copy of CatA is still among the paths.
            Assert.Equal(Path.Combine(TestContent.Root, "2024"), config.getAvailableCPackPaths("2024")[0]);
            Assert.Contains(Path.Combine(TestContent.Root, "Other", "CatA"), config.getAvailableCPackPaths(null));
            Assert.Equal(s_catA, config.getCatalogCPackFolderByName("CatA", "2024"));
            // An unknown or null catalog name gives an empty string, not null.
            Assert.Equal(string.Empty, config.getCatalogCPackFolderByName("NoCatalog", "2024"));
            Assert.Equal(string.Empty, config.getCatalogCPackFolderByName(null, "2024"));
        }

        [Fact]
        public void PartFamilyDwg_InThePreferredFolderInAnotherCopyOrUnchecked()
        {
            PnP3dContentConfig config = PnP3dContentConfig.GetInstance();
            Part part = TestContent.CatalogPart("CatA", "Base", "fam1", "2024");

            // fam1 is found in the preferred 2024 copy and fam2 only in the Other copy. For fam7,
            // true as the fourth argument makes the lookup return null, while false returns the
            // path in the preferred folder without checking it.
            Assert.Equal(Path.Combine(s_catA, "DWG", "fam1.dwg"), config.getBlkContentDWGPath("fam1", "CatA", "2024"));
            Assert.Equal(Path.Combine(TestContent.Root, "Other", "CatA", "DWG", "fam2.dwg"), config.getBlkContentDWGPath("fam2", "CatA", "2024"));
            Assert.Null(config.getBlkContentDWGPath("fam7", "CatA", "2024", true));
            Assert.Equal(Path.Combine(s_catA, "DWG", "fam7.dwg"), config.getBlkContentDWGPath("fam7", "CatA", "2024", false));
            Assert.Null(config.getBlkContentDWGPath(null, "CatA", "2024"));
            // The generic adapter resolves a part through its catalog, family and version to the
            // same DWG as the config lookup.
            Assert.Equal(Path.Combine(s_catA, "DWG", "fam1.dwg"), TestContent.Generic.getContentDWGPath(part));
        }

        [Fact]
        public void ClearFoldersCache_MakesANewCatalogFolderFound()
        {
            PnP3dContentConfig config = PnP3dContentConfig.GetInstance();
            // This first lookup is expected to fill the folder cache before NewCat exists. NewCat
            // then stays unfound until clearFoldersCache empties the cache.
            config.getCatalogCPackFolderByName("CatA", "2024");
            string newCatalog = Path.Combine(TestContent.Root, "2024", "NewCat");
            Directory.CreateDirectory(newCatalog);

            Assert.Equal(string.Empty, config.getCatalogCPackFolderByName("NewCat", "2024"));
            PnP3dContentConfig.clearFoldersCache();
            Assert.Equal(newCatalog, config.getCatalogCPackFolderByName("NewCat", "2024"));
        }

        [Fact]
        public void EquipmentPackagesAndCustomPartSpecs_AreListedByExtension()
        {
            PnP3dContentPackCommon common = PnP3dContentConfig.GetInstance().CPackCommon;

            // Each list is expected to hold just the one file with the matching extension in its
            // folder: .peqx for equipment and .pspc for custom part specs.
            Assert.Equal(new[] { Path.Combine(common.EquipmentFolderPath, "Pumps.peqx") }, common.GetEquipmentPackagesPaths());
            Assert.Equal(new[] { Path.Combine(common.CustomPartsSepcsFolderPath, "Spec1.pspc") }, common.GetCustomPartSpecPaths());
        }

        [Fact]
        public void ContentManager_RegistersTheAdaptersByContentDomain()
        {
            PnP3dContentManager manager = PnP3dContentManager.getContentManager();
            PnP3dGenericAdapter adapter = new PnP3dGenericAdapter();

            // getContentManager returns the same shared instance each time, and the P3D and AME
            // domains are already registered on it.
            Assert.Same(manager, PnP3dContentManager.getContentManager());
            Assert.IsType<PnP3dACPAdapter>(manager.findAdapterByContentDomain("P3D"));
            Assert.IsType<PnP3dGenericAdapter>(manager.findAdapterByContentDomain("AME"));
            Assert.Null(manager.findAdapterByContentDomain("NONE"));
            // Registering under an empty domain name is expected to have no effect on lookup. The
            // TEST registration is removed again at the end, since the manager is shared with
            // other tests.
            manager.registerAdapter("", adapter);
            Assert.Null(manager.findAdapterByContentDomain(""));
            manager.registerAdapter("TEST", adapter);
            Assert.Same(adapter, manager.findAdapterByContentDomain("TEST"));
            manager.unRegisterAdapter("TEST");
            Assert.Null(manager.findAdapterByContentDomain("TEST"));
        }

        [Fact]
        public void PartCatalogFamilyAndVersion_FromCatalogAndSpecRepositories()
        {
            Part catalogPart = TestContent.CatalogPart("CatA", "Base", "fam1", "2024");
            // A part from a PipePartSpecification repository names its family in
            // CatalogPartFamilyId. The test expects both the catalog name and the family to be
            // null until CatalogId is set as well.
            Part specPart = new Part { Repository = new PartRepository("PipePartSpecification", "Spec1") };
            specPart["CatalogPartFamilyId"] = "fam1";

            Assert.Equal("CatA", PnP3dContentAdapter.getCatalogName(catalogPart));
            Assert.Equal("fam1", PnP3dContentAdapter.getCatalogPartFamilyID(catalogPart));
            Assert.Equal("2024", PnP3dContentAdapter.getPartOriginalVersion(catalogPart));
            // A null part gives an empty version string rather than an exception.
            Assert.Equal(string.Empty, PnP3dContentAdapter.getPartOriginalVersion(null));

            Assert.Null(PnP3dContentAdapter.getCatalogName(specPart));          // no CatalogId
            Assert.Null(PnP3dContentAdapter.getCatalogPartFamilyID(specPart));
            specPart["CatalogId"] = "CatA";
            Assert.Equal("CatA", PnP3dContentAdapter.getCatalogName(specPart));
            Assert.Equal("fam1", PnP3dContentAdapter.getCatalogPartFamilyID(specPart));
        }
    }
}
