/*
 * Builds one throwaway content tree under a fresh temp folder and records its locations in the
 * registry. The static constructor does this once for the test run, before any static member is
 * first used. It writes a content config, native and custom script metadata, tooltip and group
 * xml, images, equipment and spec files, and two catalog folders. It then sets the content root
 * and loads the config. Tests call Ensure, or touch any static member, to make that happen first.
 * The Acp and Generic properties then fetch adapters from the content manager, and CatalogPart
 * builds part objects for catalog tests.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.ZenlaTro.Common;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Microsoft.Win32;
using Xunit;

// The library keeps its content in static caches: one content tree for the run, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PnP3dContentMgd.Tests
{
    // Lays out one content tree in a temp folder, as the host would find it, and points the registry at it.
    public static class TestContent
    {
        /// <summary>
        /// A new GUID in "N" form (32 hex digits, no dashes) gives each run its own folder, so
        /// files from an earlier run never mix with this one.
        /// </summary>
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "PnP3dContentTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Static field initializers run in textual order before the static constructor body, so
        /// Root must stay above every path built from it.
        /// </summary>
        public static readonly string Common = Path.Combine(Root, "CPak Common");
        public static readonly string Metadata = Path.Combine(Common, "metadata");
        public static readonly string Custom = Path.Combine(Common, "CustomScripts");
        public static readonly string Scripts = Path.Combine(Root, "scripts");
        public static readonly string Vertical = Path.Combine(Root, "vertical");
        public static readonly string Install = Path.Combine(Root, "install");
        /// <summary>
        /// Registry.SetValue needs a full key name that starts with the hive name, so the machine
        /// product root is prefixed with HKEY_LOCAL_MACHINE's name.
        /// </summary>
        public static readonly string ProductKey = Registry.LocalMachine.Name + "\\" + RegUtils.GetMachineProductRegRoot();

        static TestContent()
        {
            // These values only name folders; Scripts and Vertical are created further down as
            // files are written into them, while nothing is written under Install.
            Registry.SetValue(ProductKey, "ContentScriptsPath", Scripts);
            Registry.SetValue(ProductKey, "LocalMachineVerticalEnvPath", Vertical);
            Registry.SetValue(ProductKey, "AcadLocation", Install);

            // The domains P3D and AME are the ones Acp and Generic look up. The paths under
            // %CONTENTROOT% match the CPak Common folders this constructor creates under Root.
            Write(Root, "ContentConfig.xml", @"<?xml version='1.0' encoding='utf-8'?>
<PnP3dContentConfig>
  <CPackAME><Path>/CPak AME</Path><Domain>AME</Domain><MEPConfigPath>/CPak AME/MEPConfig.xml</MEPConfigPath></CPackAME>
  <CPackCommon>
    <Path>/CPak Common</Path><Domain>P3D</Domain>
    <NativeContentZipPath>%CONTENTROOT%/CPak Common/variants.zip</NativeContentZipPath>
    <NativeContentMetadataPath>%CONTENTROOT%/CPak Common/metadata</NativeContentMetadataPath>
    <NativeContentCustomScriptsPath>%CONTENTROOT%/CPak Common/CustomScripts</NativeContentCustomScriptsPath>
    <ToolTipXmlPath>%CONTENTROOT%/CPak Common/%LANG%/variants.xml</ToolTipXmlPath>
    <MapFilePath>%CONTENTROOT%/CPak Common/variants.map</MapFilePath>
    <ScriptGroupXmlPath>%CONTENTROOT%/CPak Common/ScriptGroup.xml</ScriptGroupXmlPath>
    <ScriptInXlsMapPath>%CONTENTROOT%/CPak Common/NativeVariantsMapFile.map</ScriptInXlsMapPath>
    <EquipmentFolderPath>%CONTENTROOT%/CPak Common/Equipment</EquipmentFolderPath>
    <CustomPartsSepcsFolderPath>%CONTENTROOT%/CPak Common/CustomPartsSpecs</CustomPartsSepcsFolderPath>
    <ValveImageFolder>%CONTENTROOT%/CPak Common/ValveImages</ValveImageFolder>
    <P3dClassImageFolder>%CONTENTROOT%/CPak Common/P3dClassImages</P3dClassImageFolder>
    <ADPFolder>%INSTALLDIR%/ADP</ADPFolder>
  </CPackCommon>
  <CPackASME><Path>/CPak ASME</Path></CPackASME>
  <CPackDIN><Path>/CPak DIN</Path></CPackDIN>
  <CPackAWWA><Path>/CPak AWWA</Path></CPackAWWA>
</PnP3dContentConfig>");

            // Native scripts: the binary map file names each script's xml under the metadata folder
            var map = new Dictionary<string, string>
            {
                { "CPV", @".\variants\varmain\CPV.xml" },
                { "CPI_VALVE", @".\variants\varmain\CPI_VALVE.xml" },
                { "SCR", @".\variants\varmain\SCR.xml" },
            };
            Write(Path.Combine(Metadata, "varmain"), "CPV.xml", ScriptXml("CPV", "mm"));
            // The map is a BinaryFormatter-serialized Dictionary<string, string> of script name to
            // relative xml path, not text. This is the file ScriptInXlsMapPath names in the
            // config.
            using (FileStream stream = File.Create(Path.Combine(Common, "NativeVariantsMapFile.map")))
            {
                new BinaryFormatter().Serialize(stream, map);
            }
            // CPI_VALVE uses inch lengths, while every other script written here uses mm.
            Write(Path.Combine(Metadata, "varmain"), "CPI_VALVE.xml", ScriptXml("CPI_VALVE", "in"));
            // SCR's xml and image go under the folder registered as ContentScriptsPath, not under
            // CPak Common.
            Write(Path.Combine(Scripts, "metadata", "varmain"), "SCR.xml", ScriptXml("SCR", "mm"));
            // Each image differs by width: CPV_640.png is only 64 pixels wide and CPP_200.png only
            // 20, so reading the width shows which file was picked.
            Png(Path.Combine(Metadata, "varmain"), "CPV_200.png", 200);
            Png(Path.Combine(Metadata, "varmain"), "CPV_640.png", 64);
            Png(Path.Combine(Metadata, "varmain"), "CPP_200.png", 20);
            Png(Path.Combine(Scripts, "metadata", "varmain"), "SCR_200.png", 30);
            // The short tooltip CPV reads "Native valve" here; the custom variants.xml written
            // below gives the same id "Custom valve".
            Write(Path.Combine(Common, "en-US"), "variants.xml", @"<MsgList>
  <ToolTipLongColl><Data id='CPV_L'>Native valve, long</Data><Data id='L_L'>Face to face length</Data></ToolTipLongColl>
  <ToolTipShortColl><Data id='CPV'>Native valve</Data><Data id='L_S'>Length</Data></ToolTipShortColl>
  <ParamGroups />
  <EnumColl />
</MsgList>");
            // SCR's group text holds a comma, and MYS gets its group only from the custom
            // ScriptGroup.xml.
            Write(Common, "ScriptGroup.xml", @"<ScriptGroups>
  <ScriptGroup><ScriptName>CPV</ScriptName><Group>Valves</Group><FirstPortEndTypes>FL</FirstPortEndTypes></ScriptGroup>
  <ScriptGroup><ScriptName>SCR</ScriptName><Group>Valves, Fittings</Group><FirstPortEndTypes>BW</FirstPortEndTypes></ScriptGroup>
</ScriptGroups>");
            Write(Metadata, "ValveActuatorParameters.xml", ValveActuatorXml);

            // Custom scripts: variants.map lines, script xml, tooltips merged over the native ones, groups
            Write(Custom, "variants.map", "MYS=MYS\n");
            Write(Custom, "MYS.xml", ScriptXml("MYS", "mm"));
            Png(Custom, "MYS_200.png", 40);
            Write(Custom, "variants.xml", @"<MsgList>
  <ToolTipLongColl><Data id='MYS_L'>My script, long</Data></ToolTipLongColl>
  <ToolTipShortColl><Data id='MYS'>My script</Data><Data id='CPV'>Custom valve</Data></ToolTipShortColl>
  <ParamGroups />
  <EnumColl />
</MsgList>");
            Write(Custom, "ScriptGroup.xml", @"<ScriptGroups>
  <ScriptGroup><ScriptName>MYS</ScriptName><Group>Custom</Group><FirstPortEndTypes>FL</FirstPortEndTypes></ScriptGroup>
</ScriptGroups>");

            // The equipment and spec files are empty; Notes.txt sits beside the .peqx file with
            // another extension.
            Write(Path.Combine(Common, "Equipment"), "Pumps.peqx", "");
            Write(Path.Combine(Common, "Equipment"), "Notes.txt", "");
            Write(Path.Combine(Common, "CustomPartsSpecs"), "Spec1.pspc", "");
            // Valve and class images go in two places, CPak Common and the scripts folder, each
            // under a different file name.
            Png(Path.Combine(Common, "ValveImages"), "Valve_GATE_HANDWHEEL_200.png", 20);
            Png(Path.Combine(Scripts, "ValveImages"), "Valve_BALL_LEVER_200.png", 20);
            Png(Path.Combine(Common, "P3dClassImages"), "Valve_GateValve_200.png", 20);
            Png(Path.Combine(Scripts, "P3DClassImages"), "Valve_BallValve_32.png", 20);
            // Knife has no LocalName, unlike Wedge.
            Write(Path.Combine(Vertical, "en-US"), "P3dClassSubtype.xml", @"<P3dClassColl><p3dclassList>
  <P3dClass BaseClass='Valve' ClassName='GateValve'><SubtypeList>
    <P3dSubType GlobalName='Wedge' LocalName='Keil' /><P3dSubType GlobalName='Knife' />
  </SubtypeList></P3dClass>
</p3dclassList></P3dClassColl>");
            Write(Path.Combine(Vertical, "en-US"), "P3dEnumeration.xml", @"<P3dPropEnumColl><p3dPropEnumList>
  <P3dPropEnum name='ValveBodyType'><EnumValueList><P3dEnumValue GlobalName='Gate' LocalName='Schieber' /></EnumValueList></P3dPropEnum>
</p3dPropEnumList></P3dPropEnumColl>");

            // Catalogs: CatA under the version folder 2024 and another copy under Other; Dest to copy images into
            string catA = Path.Combine(Root, "2024", "CatA");
            // Both catalogs share the folder name CatA; fam2's drawing and image exist only under
            // Other.
            string otherCatA = Path.Combine(Root, "Other", "CatA");
            Write(Path.Combine(Root, "2024"), "CatA.pcat", "");
            Write(Root, "Dest.pcat", "");
            // For size "64", Base_fam1_64.png is 64 pixels wide in CatA\64, and an empty Dest\64
            // folder is created alongside.
            foreach (string size in new[] { "200", "64", "32" })
            {
                Png(Path.Combine(catA, size), "Base_fam1_" + size + ".png", int.Parse(size));
                Directory.CreateDirectory(Path.Combine(Root, "Dest", size));
            }
            Write(Path.Combine(catA, "DWG"), "fam1.dwg", "");
            // fam3 has a drawing but no Base image; its only image is ValveBody_fam3_200.png.
            Write(Path.Combine(catA, "DWG"), "fam3.dwg", "");
            Write(Path.Combine(otherCatA, "DWG"), "fam2.dwg", "");
            Png(Path.Combine(catA, "200"), "Flange_fam1_200.png", 100);
            Png(Path.Combine(catA, "200"), "ValveBody_fam3_200.png", 50);
            // vb1 has a plain image and one with the act1 suffix, 21 and 22 pixels wide.
            Png(Path.Combine(catA, "200"), "Valve_vb1_200.png", 21);
            Png(Path.Combine(catA, "200"), "Valve_vb1_act1_200.png", 22);
            Png(Path.Combine(otherCatA, "200"), "Base_fam2_200.png", 23);

            // Runs last, after every file exists; the root is set before the config instance is
            // requested.
            PnP3dContentAdapter.setContentRootPath(Root);
            PnP3dContentConfig.GetInstance(true);
        }

        // Touching this lays the content out (once).
        public static void Ensure()
        {
        }

        public static PnP3dACPAdapter Acp
        {
            // The cast throws if the adapter found for P3D is of another type.
            get { return (PnP3dACPAdapter)PnP3dContentManager.getContentManager().findAdapterByContentDomain("P3D"); }
        }

        public static PnP3dGenericAdapter Generic
        {
            // AME is the Domain of the CPackAME section in the config.
            get { return (PnP3dGenericAdapter)PnP3dContentManager.getContentManager().findAdapterByContentDomain("AME"); }
        }

        public static Part CatalogPart(string catalog, string partType, string familyId, string version)
        {
            // The catalog name goes into a PipePartCatalog repository, and the family id is set
            // through the part's indexer under PartFamilyId.
            Part part = new Part { Repository = new PartRepository("PipePartCatalog", catalog), PartType = partType, Version = version };
            part["PartFamilyId"] = familyId;
            return part;
        }

        public static string Write(string folder, string name, string text)
        {
            // CreateDirectory does nothing when the folder exists, and WriteAllText overwrites any
            // existing file; empty text yields a zero-length file.
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        public static void Png(string folder, string name, int width)
        {
            Directory.CreateDirectory(folder);
            // The height is fixed at 10 pixels and only the width varies; a width of zero or less
            // makes the Bitmap constructor throw.
            using (Bitmap bitmap = new Bitmap(width, 10))
            {
                bitmap.Save(Path.Combine(folder, name), ImageFormat.Png);
            }
        }

        public static string ScriptXml(string name, string lengthUnit)
        {
            // LDesId is the name plus _L, so ScriptXml("CPV", "mm") yields LDesId='CPV_L', the
            // long tooltip id; the L parameter's ids L_S and L_L match entries in the native
            // variants.xml.
            return @"<ArrayOfScript><Script Name='" + name + "' SDesId='" + name + "' LDesId='" + name + @"_L' LengthUnit='" + lengthUnit + @"'>
  <Params><Param Name='L' Value='200' Ask4Dist='true' SDesId='L_S' LDesId='L_L' /><Param Name='Type' Value='2.5' /></Params>
</Script></ArrayOfScript>";
        }

        /// <summary>
        /// Written to the metadata folder as ValveActuatorParameters.xml; it holds one actuator
        /// number with H and W parameters and one gate body variant that maps D to D1.
        /// </summary>
        public const string ValveActuatorXml = @"<ValveActuatorData>
  <ValveActuatorHeightWidthMap>
    <ValveActuatorNum num='002'>
      <ValveActuatorStellaParam sparam='H'><ParameterList aparam='H1' /></ValveActuatorStellaParam>
      <ValveActuatorStellaParam sparam='W'><ParameterList aparam='W1' /></ValveActuatorStellaParam>
    </ValveActuatorNum>
  </ValveActuatorHeightWidthMap>
  <ValveActuatorParameterMap>
    <ValveBodyVariant var='gate'>
      <ValveBodyVariantNum num='001'><ParameterMap cparam='D' dparam='D1' /></ValveBodyVariantNum>
    </ValveBodyVariant>
  </ValveActuatorParameterMap>
</ValveActuatorData>";
    }
}
