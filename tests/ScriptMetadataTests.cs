/*
 * Checks how the ACP adapter reads script metadata, tooltips and script groups, and how it writes
 * and reads part geometry definitions. It also checks how default parameter lengths are scaled to
 * a nominal size, and how the script collection and MsgList round-trip through files. The tests
 * read shared test content prepared before each one. One test swaps two private static fields of
 * PnP3dACPAdapter by reflection and restores them in finally, because those fields are shared by
 * all tests.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Xunit;

namespace PnP3dContentMgd.Tests
{
    public class ScriptMetadataTests
    {
        public ScriptMetadataTests()
        {
            // Runs before every test, because xUnit builds a fresh instance per test.
            TestContent.Ensure();
        }

        [Fact]
        public void GetMetaData_ReadsANativeScriptFromTheMetadataFolderWithItsTooltips()
        {
            PnP3dACPScript script = TestContent.Acp.getMetaData("CPV");

            // The tooltips end up on the script and its parameters. getCompoundMetaData joins each
            // parameter as name=default, separated by commas: L=200,Type=2.5.
            Assert.Equal("CPV", script.Name);
            Assert.Equal("Native valve, long", script.LongTip);
            Assert.Equal("Length", script.Params[0].ShortTip);
            Assert.Equal("Face to face length", script.Params[0].LongTip);
            Assert.Equal("CPV_200.png", script.ThumbnailImg);
            Assert.Equal("CPV_640.png", script.SizingImg);
            Assert.Equal("L=200,Type=2.5", TestContent.Acp.getCompoundMetaData(script.Params));
        }

        [Fact]
        public void GetMetaData_FindsNativeCustomAndPartScriptsButNoUnknownOne()
        {
            PnP3dACPAdapter acp = TestContent.Acp;
            Part part = new Part { Geometry = new PartGeometry { Name = "CPV" } };

            // MYS's metadata comes from the custom scripts. A part is resolved through its
            // geometry name, and a part without geometry gives null, as does an unknown name.
            Assert.Equal("SCR", acp.getMetaData("SCR").Name);     // only in the content scripts folder
            Assert.Equal("My script", acp.getMetaData("MYS").ShortTip);
            Assert.Equal("CPV", acp.getMetaData(part).Name);
            Assert.Null(acp.getMetaData("UNKNOWN"));
            Assert.Null(acp.getMetaData(new Part()));
        }

        [Fact]
        public void Tooltips_FromTheCustomVariantsXmlAreMergedOverTheNativeOnes()
        {
            PnP3dACPAdapter acp = TestContent.Acp;

            // The custom short tip replaces the native one, while CPV's long tip stays native. An
            // unknown script gives an empty string.
            Assert.Equal("Custom valve", acp.getTooltipShort("CPV"));
            Assert.Equal("Native valve, long", acp.getTooltipLong("CPV"));
            Assert.Equal("My script, long", acp.getTooltipLong("MYS"));
            Assert.Equal(string.Empty, acp.getTooltipShort("UNKNOWN"));
        }

        [Fact]
        public void MsgList_RoundTripsWithAnEmptyCollection()
        {
            MsgList list = new MsgList();
            // Only the long-tip collection gets an entry. After the round trip the short tip for
            // "A" and a null id both give an empty string, and ParamGroups is expected empty but
            // present.
            list.ToolTipLongColl["A_L"] = "long text";
            string path = Path.Combine(TestContent.Root, "tips-" + System.Guid.NewGuid().ToString("N") + ".xml");

            list.ToXMLFile(path);
            MsgList read = MsgList.FromXmlFile(path);

            Assert.Equal("long text", read.getToolTipLongById("A_L"));
            Assert.Equal(string.Empty, read.getToolTipShortById("A"));
            Assert.Equal(string.Empty, read.getToolTipLongById(null));
            Assert.Empty(read.ParamGroups);
        }
        [Fact]
        public void ScriptGroups_AreMergedWithTheCustomOnesAndSelectedByEndType()
        {
            PnP3dACPAdapter acp = TestContent.Acp;

            // Groups keep the order Valves, Fittings, Custom. With end type FL only CPV stays in
            // Valves. A null end type is the same as giving none. An empty group name gives null,
            // and the group table holds three rows.
            Assert.Equal(new[] { "Valves", "Fittings", "Custom" }, acp.getGroupNames());
            Assert.Equal(new[] { "CPV", "SCR" }, acp.getScripts("Valves"));
            Assert.Equal(new[] { "CPV" }, acp.getScripts("Valves", "FL"));
            Assert.Equal(new[] { "CPV", "SCR" }, acp.getScripts("Valves", null));
            Assert.Equal(new[] { "MYS" }, acp.getScripts("Custom", "FL"));
            Assert.Null(acp.getScripts(""));
            Assert.Equal(3, PnP3dACPAdapter.ScriptGroupDataSet.Tables[0].Rows.Count);
        }

        [Fact]
        public void ScriptGroups_AreEmptyWithoutAScriptGroupFile()
        {
            // The private statics hold the script group data and the cached group names. Clearing
            // the names forces them to be rebuilt from the empty set.
            FieldInfo dataSet = typeof(PnP3dACPAdapter).GetField("s_scriptGroupDS", BindingFlags.NonPublic | BindingFlags.Static);
            FieldInfo groupNames = typeof(PnP3dACPAdapter).GetField("s_groupNames", BindingFlags.NonPublic | BindingFlags.Static);
            object savedDataSet = dataSet.GetValue(null), savedGroupNames = groupNames.GetValue(null);
            dataSet.SetValue(null, new DataSet());      // as read when no ScriptGroup.xml is there
            groupNames.SetValue(null, null);
            try
            {
                Assert.Empty(TestContent.Acp.getGroupNames());
                Assert.Empty(TestContent.Acp.getScripts("Valves"));
                Assert.Empty(TestContent.Acp.getScripts("Valves", "FL"));
            }
            finally
            {
                // Restored in finally so that later tests see the real groups even when an assert
                // above fails.
                dataSet.SetValue(null, savedDataSet);
                groupNames.SetValue(null, savedGroupNames);
            }
        }

        [Fact]
        public void PartGeometryData_IsWrittenAndReadBack()
        {
            Part part = new Part { Geometry = new PartGeometry { Name = "CPV" } };
            var data = new Dictionary<string, string> { { "D", "114.3" }, { "L", "200" } };

            // The definition is the name=value pairs joined by commas in the dictionary's order,
            // and reading it back gives an equal dictionary. A part without geometry fails to
            // write and reads empty, and the generic adapter does the same for any part.
            Assert.True(TestContent.Acp.setPartGeometryData(part, data));
            Assert.Equal("D=114.3,L=200", part.Geometry.Definition);
            Assert.Equal(data, TestContent.Acp.getPartGeometryData(part));
            Assert.False(TestContent.Acp.setPartGeometryData(new Part(), data));
            Assert.Empty(TestContent.Acp.getPartGeometryData(new Part()));
            Assert.False(TestContent.Generic.setPartGeometryData(part, data));
            Assert.Empty(TestContent.Generic.getPartGeometryData(part));
        }

        // The length parameter's default at the nominal size, after checking the size's OD and the other parameter
        private static double DefaultLength(string script, Units units, NominalDiameter nd, double expectedOD)
        {
            StringCollection names = new StringCollection();
            StringCollection values = new StringCollection();
            double od = 0;

            // od receives the nominal size's outside diameter, compared to six decimal places.
            Assert.True(TestContent.Acp.GetScriptDefaultParameters(script, units, nd, ref od, names, values));
            Assert.Equal(expectedOD, od, 6);
            Assert.Equal(new[] { "L", "Type" }, names.Cast<string>());
            Assert.Equal("2.5", values[1]);      // not a length: kept as written
            // The invariant culture reads the "." decimal separator whatever the current culture
            // is.
            return double.Parse(values[0], System.Globalization.CultureInfo.InvariantCulture);
        }

        [Fact]
        public void ScriptDefaultParameters_ScaleLengthsToTheNominalSizeAndProjectUnit()
        {
            NominalDiameter dn50 = new NominalDiameter(NominalDiameter.Metric, 50);
            double od = 0;

            // CPV's L of 200 is kept at DN100 (OD 114.3) and scaled by OD ratio elsewhere. At
            // DN50: 200 × 60.3 / 114.3 ≈ 105.51 mm. A 4-inch size in an imperial project: 200 /
            // 25.4 ≈ 7.874. For CPI_VALVE: 200 × 25.4 × 60.3 / 21.3 ≈ 14381.4.
            Assert.Equal(200, DefaultLength("CPV", Units.OutputMetric, new NominalDiameter(NominalDiameter.Metric, 100), 114.3), 6);
            Assert.Equal(200 * 60.3 / 114.3, DefaultLength("CPV", Units.OutputMetric, dn50, 60.3), 6);
            // a size not in the table: the size squared OD
            Assert.Equal(200, DefaultLength("CPV", Units.OutputMetric, new NominalDiameter(NominalDiameter.Metric, 7), 114.3), 6);
            // a project in inches, the size given in inches
            Assert.Equal(200 / 25.4, DefaultLength("CPV", Units.OutputImperial, new NominalDiameter(NominalDiameter.Imperial, 4), 4.5), 6);
            // a CPI script written in inches: size squared at 1/2" (21.3 mm)
            Assert.Equal(200 * 25.4 * 60.3 / 21.3, DefaultLength("CPI_VALVE", Units.OutputMetric, dn50, 60.3), 6);
            // An unknown script returns false.
            Assert.False(TestContent.Acp.GetScriptDefaultParameters("UNKNOWN", Units.OutputMetric, dn50, ref od, new StringCollection(), new StringCollection()));
        }

        [Fact]
        public void ScriptCollection_IsEditedSavedAndRead()
        {
            string xml = TestContent.Write(TestContent.Root, "scripts-" + System.Guid.NewGuid().ToString("N") + ".xml", TestContent.ScriptXml("A", "mm"));
            PnP3dACPScriptColl fromFile = new PnP3dACPScriptColl(xml);
            PnP3dACPScriptColl fromStream;
            using (FileStream stream = File.OpenRead(xml))
            {
                fromStream = new PnP3dACPScriptColl(stream);
            }
            PnP3dACPScript b = new PnP3dACPScript { Name = "B" };

            // The stream constructor reads the same file as the path one.
            Assert.Equal("A", fromStream[0].Name);
            fromFile.Add(b);
            // A second script with the same name is not added, and Contains finds a new instance
            // by name. An index past the end gives null, not an exception.
            fromFile.Add(new PnP3dACPScript { Name = "B" });
            Assert.Equal(2, fromFile.Count);
            Assert.True(fromFile.Contains(new PnP3dACPScript { Name = "B" }));
            Assert.Null(fromFile[2]);

            fromFile.ToXMLFile(xml + ".out");
            PnP3dACPScriptColl read = new PnP3dACPScriptColl(xml + ".out");
            Assert.Equal(new[] { "A", "B" }, new[] { read[0].Name, read[1].Name });
            // After the XML round trip the parameter defaults survive as strings.
            Assert.Equal("200", read[0].Params[0].DefaultValue);

            fromFile.ToBinaryFile(xml + ".bin");
            using (FileStream stream = File.OpenRead(xml + ".bin"))
            {
                // The binary file holds the scripts as a List<PnP3dACPScript>, readable with
                // BinaryFormatter.
                Assert.Equal("B", ((List<PnP3dACPScript>)new BinaryFormatter().Deserialize(stream))[1].Name);
            }

            // Remove succeeds once and returns false once the script is gone.
            Assert.True(fromFile.Remove(b));
            Assert.False(fromFile.Remove(b));
            Assert.Equal(1, fromFile.Count);
            fromFile.Clear();
            Assert.Equal(0, fromFile.Count);
            // A missing file or XML with another root element gives an empty collection rather
            // than an exception.
            Assert.Equal(0, new PnP3dACPScriptColl(xml + ".missing").Count);
            Assert.Equal(0, new PnP3dACPScriptColl(TestContent.Write(TestContent.Root, "not-scripts.xml", "<Other />")).Count);
        }
    }
}
