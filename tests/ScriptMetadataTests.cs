using System.Collections.Generic;
using System.IO;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Xunit;

namespace PnP3dContentMgd.Tests
{
    public class ScriptMetadataTests
    {
        public ScriptMetadataTests()
        {
            TestContent.Ensure();
        }

        [Fact]
        public void GetMetaData_ReadsANativeScriptFromTheMetadataFolderWithItsTooltips()
        {
            PnP3dACPScript script = TestContent.Acp.getMetaData("CPV");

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

            Assert.Equal("Custom valve", acp.getTooltipShort("CPV"));
            Assert.Equal("Native valve, long", acp.getTooltipLong("CPV"));
            Assert.Equal("My script, long", acp.getTooltipLong("MYS"));
            Assert.Equal(string.Empty, acp.getTooltipShort("UNKNOWN"));
        }

        [Fact]
        public void MsgList_RoundTripsWithAnEmptyCollection()
        {
            MsgList list = new MsgList();
            list.ToolTipLongColl["A_L"] = "long text";
            string path = Path.Combine(TestContent.Root, "tips-" + System.Guid.NewGuid().ToString("N") + ".xml");

            list.ToXMLFile(path);
            MsgList read = MsgList.FromXmlFile(path);

            Assert.Equal("long text", read.getToolTipLongById("A_L"));
            Assert.Equal(string.Empty, read.getToolTipShortById("A"));
            Assert.Equal(string.Empty, read.getToolTipLongById(null));
            Assert.Empty(read.ParamGroups);
        }
    }
}
