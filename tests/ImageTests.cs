/*
 * Checks where the ACP and generic adapters look for script, catalog, class-independent valve
 * images and part family images, and which file or size they return. Each expected width marks
 * which test image was picked, so Width both checks for null and identifies the file. Acp and
 * Generic come from the shared test content that the constructor prepares before each test.
 */
using System.Drawing;
using System.IO;
using Autodesk.ZenlaTro.PartsRepository;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Xunit;
using imageType = Autodesk.ZenlaTro.PnP3dContentMgd.PnP3dContentAdapter.imageType;

namespace PnP3dContentMgd.Tests
{
    public class ImageTests
    {
        public ImageTests()
        {
            // Runs before every test, because xUnit builds a fresh instance per test.
            TestContent.Ensure();
        }

        private static int Width(Bitmap image)
        {
            // An assertion on null gives a clear failure instead of a NullReferenceException on
            // Width.
            Assert.NotNull(image);
            return image.Width;
        }

        [Fact]
        public void ScriptImages_ComeFromTheMetadataContentScriptsAndCustomFolders()
        {
            PnP3dACPAdapter acp = TestContent.Acp;

            // CPV's images come through its metadata, SCR's preview comes from the content scripts
            // folder, and MYS's comes from the custom folder. CPP, with no image entry, is
            // expected to fall back to the varmain image (20 wide), and an unknown script gives
            // null.
            Assert.Equal(200, Width(acp.getImage("CPV", imageType.eImage_200)));
            Assert.Equal(64, Width(acp.getSizingImage("CPV")));
            Assert.Equal(30, Width(acp.getPreviewImage("SCR")));
            Assert.Equal(40, Width(acp.getPreviewImage("MYS")));
            Assert.Equal(20, Width(acp.getImage("CPP", imageType.eImage_200)));   // not in the map: varmain
            Assert.Null(acp.getImage("UNKNOWN", imageType.eImage_200));
        }

        [Fact]
        public void CatalogImage_ByFamilyValveBodyAndActuator()
        {
            PnP3dACPAdapter acp = TestContent.Acp;
            Part valve = TestContent.CatalogPart("CatA", "Valve", "fam9", "2024");

            // A family alone gives its 64 image. Setting ValveBodyFamilyId switches the preview to
            // another image (21), and adding ActuatorFamilyId switches it again (22).
            Assert.Equal(64, Width(acp.getImage(TestContent.CatalogPart("CatA", "Base", "fam1", "2024"), imageType.eImage_64)));
            valve["ValveBodyFamilyId"] = "vb1";
            Assert.Equal(21, Width(acp.getPreviewImage(valve)));
            valve["ActuatorFamilyId"] = "act1";
            Assert.Equal(22, Width(acp.getPreviewImage(valve)));
        }

        [Fact]
        public void CatalogImage_IsSearchedInOtherCopiesOfTheCatalogThenFallsBackToTheScript()
        {
            PnP3dACPAdapter acp = TestContent.Acp;
            Part onlyInOtherCopy = TestContent.CatalogPart("CatA", "Base", "fam2", "2024");
            Part noCatalogImage = TestContent.CatalogPart("CatA", "Base", "fam8", "2024");
            noCatalogImage.Geometry = new PartGeometry { Name = "CPV" };

            // fam2 has its image only in the Other copy of CatA (23 wide). fam8 has none in any
            // copy, so the script named by its geometry, CPV, supplies the preview. Without a
            // geometry, getImage returns null.
            Assert.Equal(23, Width(acp.getPreviewImage(onlyInOtherCopy)));
            Assert.Equal(200, Width(acp.getPreviewImage(noCatalogImage)));
            Assert.Null(acp.getImage(TestContent.CatalogPart("CatA", "Base", "fam8", "2024"), imageType.eImage_32));
        }

        [Fact]
        public void GenericImages_FromTheCatalogResizedWithTheValveAndPipeFallbacks()
        {
            PnP3dGenericAdapter generic = TestContent.Generic;
            Part flange = TestContent.CatalogPart("CatA", "Flange", "fam1", "2024");

            // The preview path names the 200 file as type_family_size.png. Asked for the 200 size,
            // the image is expected 100 wide, while 64 and 32 come back at their nominal widths.
            // eDimImage has no catalog image and gives null.
            Assert.Equal(Path.Combine(TestContent.Root, "2024", "CatA", "200", "Flange_fam1_200.png"), generic.getPreviewImagePath(flange));
            Assert.Equal(100, Width(generic.getImage(flange, imageType.eImage_200)));
            Assert.Equal(64, Width(generic.getImage(flange, imageType.eImage_64)));
            Assert.Equal(32, Width(generic.getImage(flange, imageType.eImage_32)));
            Assert.Null(generic.getImage(flange, imageType.eDimImage));
            // A valve without its own catalog image falls back to a 50-wide image. A pipe falls
            // back to a 20-wide one, both without a DWG and without a Pipe_fam1 image.
            Assert.Equal(50, Width(generic.getPreviewImage(TestContent.CatalogPart("CatA", "Valve", "fam3", "2024"))));
            Assert.Equal(20, Width(generic.getPreviewImage(TestContent.CatalogPart("CatA", "Pipe", "nodwg", "2024"))));
            Assert.Equal(20, Width(generic.getPreviewImage(TestContent.CatalogPart("CatA", "Pipe", "fam1", "2024"))));   // no Pipe_fam1 image
            Assert.Equal("CPV", generic.getTooltipShort("CPV"));
        }

        [Fact]
        public void MakePartFamilyImageCopy_CopiesAllSizesOrOnlyThe200Image()
        {
            // Dest.pcat stands for a catalog whose images live in the Dest folder beside it.
            // Dest.pcat.missing names no such catalog, so that copy is expected to fail.
            string catalog = Path.Combine(TestContent.Root, "2024", "CatA.pcat");
            string destination = Path.Combine(TestContent.Root, "Dest.pcat");

            Assert.True(TestContent.Acp.MakePartFamilyImageCopy("Base", "fam1", catalog, "Base", "acpcopy", destination));
            Assert.True(TestContent.Generic.MakePartFamilyImageCopy("Base", "fam1", catalog, "Base", "gencopy", destination));
            Assert.False(TestContent.Acp.MakePartFamilyImageCopy("Base", "fam1", catalog, "Base", "x", destination + ".missing"));

            // ACP copies the 200, 64 and 32 images, and the generic adapter only the 200 image.
            // The boolean Assert.Equal checks that a gencopy file exists for the 200 size alone.
            foreach (string size in new[] { "200", "64", "32" })
            {
                Assert.True(File.Exists(Path.Combine(TestContent.Root, "Dest", size, "Base_acpcopy_" + size + ".png")));
                Assert.Equal(size == "200", File.Exists(Path.Combine(TestContent.Root, "Dest", size, "Base_gencopy_" + size + ".png")));
            }
        }
        [Fact]
        public void ValveImage_FromTheValveImageFolderThenTheContentScriptsFolder()
        {
            // A valve image is looked up as Valve_body_actuator_200.png, first in the common
            // ValveImages folder and then under the content scripts folder. No match, or a null
            // actuator, gives an empty string.
            Assert.Equal(Path.Combine(TestContent.Common, "ValveImages", "Valve_GATE_HANDWHEEL_200.png"), PnP3dACPAdapter.getValveImage("GATE", "HANDWHEEL"));
            Assert.Equal(Path.Combine(TestContent.Scripts, "ValveImages", "Valve_BALL_LEVER_200.png"), PnP3dACPAdapter.getValveImage("BALL", "LEVER"));
            Assert.Equal(string.Empty, PnP3dACPAdapter.getValveImage("GATE", "LEVER"));
            Assert.Equal(string.Empty, PnP3dACPAdapter.getValveImage("GATE", null));
        }
    }
}
