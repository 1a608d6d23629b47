/*
 * Checks piping class images, subtypes and property enumerations read from the content folders,
 * and the XML round trips of the class and enum collections. It also covers how subtypes compare,
 * and how the ParameterMerger singleton and the valve actuator maps handle valve parameters and
 * valve names.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.ZenlaTro.PnP3dContentMgd;
using Xunit;

namespace PnP3dContentMgd.Tests
{
    public class PipingClassAndValveTests
    {
        public PipingClassAndValveTests()
        {
            // Runs before every test, because xUnit builds a fresh instance per test.
            TestContent.Ensure();
        }

        [Fact]
        public void ClassImage_FromTheClassImageFolderThenTheContentScriptsFolder()
        {
            // The preview comes from the common P3dClassImages folder and the thumbnail from
            // P3DClassImages under the content scripts folder. The two names differ in case, which
            // matters on a case-sensitive file system.
            Assert.Equal(Path.Combine(TestContent.Common, "P3dClassImages", "Valve_GateValve_200.png"),
                         PnP3dPipingClass.getClassImage("GateValve", "Valve", PnP3dPipingClass.imageType.ePreviewImg));
            Assert.Equal(Path.Combine(TestContent.Scripts, "P3DClassImages", "Valve_BallValve_32.png"),
                         PnP3dPipingClass.getClassImage("BallValve", "Valve", PnP3dPipingClass.imageType.eThumbnailImg));
            // No 64 thumbnail exists for GateValve, and an empty class name finds nothing; both
            // give an empty string rather than null.
            Assert.Equal(string.Empty, PnP3dPipingClass.getClassImage("GateValve", "Valve", PnP3dPipingClass.imageType.eThumbnailImg_64));
            Assert.Equal(string.Empty, PnP3dPipingClass.getClassImage("", "Valve", PnP3dPipingClass.imageType.ePreviewImg));
        }

        [Fact]
        public void ClassSubtypesAndEnumerations_FromTheVerticalFolder()
        {
            // The subtypes are expected sorted by display name, as CompareTo below orders them, so
            // Keil comes before Knife.
            List<P3dSubType> subtypes = PnP3dPipingClass.getClassSubtypes("GateValve", "Valve");

            Assert.Equal(new[] { "Keil", "Knife" }, subtypes.Select(s => s.ToString()));   // the local name first
            // A class under another base class, or a null class name, gives null rather than an
            // empty list.
            Assert.Null(PnP3dPipingClass.getClassSubtypes("GateValve", "Pipe"));
            Assert.Null(PnP3dPipingClass.getClassSubtypes(null, "Valve"));
            // ValveBodyType has a list whose first entry shows "Schieber" as its local name.
            // ActuatorType has no list and gives null.
            Assert.Equal("Schieber", PnP3dPipingClass.getEnumPropValueList(PnP3dPipingClass.propTypeNames.ValveBodyType)[0].LocalName);
            Assert.Null(PnP3dPipingClass.getEnumPropValueList(PnP3dPipingClass.propTypeNames.ActuatorType));
        }

        [Fact]
        public void ClassCollections_RoundTripThroughXml()
        {
            P3dClass gate = new P3dClass { BaseClass = "Valve", ClassName = "GateValve" };
            gate.SubtypeList.Add(new P3dSubType { GlobalName = "Wedge", LocalName = "Keil" });
            P3dClassColl classes = new P3dClassColl();
            classes.p3dclassList.Add(gate);
            P3dPropEnumColl enums = new P3dPropEnumColl();
            enums.p3dPropEnumList.Add(new P3dPropEnum { name = "OperatorType" });
            string classPath = Path.Combine(TestContent.Root, "classes.xml");
            string enumPath = Path.Combine(TestContent.Root, "enums.xml");

            classes.ToXml(classPath);
            enums.ToXml(enumPath);
            P3dClass read = P3dClassColl.FromXml(classPath).p3dclassList[0];

            // containsSubtype matches global names only, so the local name Keil is not found after
            // the read.
            Assert.True(read.containsSubtype("Wedge"));
            Assert.False(read.containsSubtype("Keil"));
            Assert.Equal("OperatorType", P3dPropEnumColl.FromXml(enumPath).p3dPropEnumList[0].name);
            // A missing file gives null, and so does reading a class file as an enum collection,
            // rather than an exception.
            Assert.Null(P3dClassColl.FromXml(classPath + ".missing"));
            Assert.Null(P3dPropEnumColl.FromXml(classPath));
        }

        [Fact]
        public void SubType_IsEqualByGlobalNameAndOrderedByDisplayName()
        {
            P3dSubType wedge = new P3dSubType { GlobalName = "Wedge", LocalName = "Keil" };
            P3dSubType knife = new P3dSubType { GlobalName = "Knife" };

            // ToString shows the global name when no local name is set. Equals compares global
            // names and is false for a non-subtype.
            Assert.Equal("Knife", knife.ToString());
            Assert.True(wedge.Equals(new P3dSubType { GlobalName = "Wedge" }));
            Assert.False(wedge.Equals("Wedge"));
            // CompareTo compares display names: Keil against Keil gives 0 although the global
            // names differ. Against a plain string it returns -1.
            Assert.Equal(0, wedge.CompareTo(new P3dSubType { GlobalName = "Other", LocalName = "Keil" }));
            Assert.NotEqual(0, wedge.CompareTo(knife));
            Assert.Equal(-1, wedge.CompareTo("Keil"));
        }

        [Fact]
        public void ValveActuatorParameters_AreReadThroughTheP3dAdapter()
        {
            ParameterMerger merger = ParameterMerger.GetInstance();
            List<string> parameters = new List<string> { "H1", "W1", "X" };

            // For actuator 002, the parameters that the actuator's map names get the passed values
            // appended: H1 gets 100 and W1 gets 50. X is in no map and stays as it was.
            merger.RetrieveActuatorParamsForSCEditor(parameters, "002", "100", "50");

            // GetInstance hands back one shared instance.
            Assert.Same(merger, ParameterMerger.GetInstance());
            Assert.Equal(new[] { "H1 (100)", "W1 (50)", "X" }, parameters);
        }

        [Fact]
        public void SplitValveParCon_WithAndWithoutEndType()
        {
            ParameterMerger merger = ParameterMerger.GetInstance();
            string bodyPre = null, bodyNum = null, actuatorNum = null, endType = null;

            // GATE001002_FL splits into the lowercased prefix "gate", the body number 001, the
            // actuator number 002 and, after the underscore, the end type "fl".
            merger.splitValveParCon("GATE001002_FL", ref bodyPre, ref bodyNum, ref actuatorNum, ref endType);
            Assert.Equal(new[] { "gate", "001", "002", "fl" }, new[] { bodyPre, bodyNum, actuatorNum, endType });

            // With no underscore the end type is set to null. Because the variable is passed by
            // ref, this replaces the "fl" left from the first call.
            merger.splitValveParCon("BALL003004", ref bodyPre, ref bodyNum, ref actuatorNum, ref endType);
            Assert.Equal(new[] { "ball", "003", "004", null }, new[] { bodyPre, bodyNum, actuatorNum, endType });
        }

        [Fact]
        public void ValveActuatorMaps_FromFileAndStream()
        {
            string path = TestContent.Write(TestContent.Root, "valve-actuator.xml", TestContent.ValveActuatorXml);

            // The same XML is read both ways. The height-width map is keyed by actuator number,
            // then letter, and holds a list. The parameter map is keyed by body prefix, then body
            // number, then letter.
            ValveActuatorHeightWidthMap heightWidth = ValveActuatorHeightWidthMap.FromXmlFile(path);
            ValveActuatorParameterMap parameters;
            using (FileStream stream = File.OpenRead(path))
            {
                parameters = ValveActuatorParameterMap.FromXmlStream(stream);
            }

            Assert.Equal("W1", heightWidth["002"]["W"][0]);
            Assert.Equal("D1", parameters["gate"]["001"]["D"]);
        }
    }
}
