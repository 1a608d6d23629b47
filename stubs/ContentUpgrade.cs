// Stands in for the host program's content upgrade libraries, which are not here: the content subfolder
// of a version, and the namespaces that the content layer names in its using lines only.
namespace Autodesk.ZenlaTro.ContentUpgrade
{
    public static class ContentVersion
    {
        // The content subfolder of a version is named as the version.
        public static string GetSubfolderNameForVersion(string version)
        {
            return version;
        }
    }
}

namespace Autodesk.ZenlaTro.PnP3dContentUpgradeMgd
{
}

namespace Autodesk.ZenlaTro.PnP3dPlantContentUpgradeMgd
{
}

namespace Autodesk.ZenlaTro.PnP3dCatalogContents.Templates
{
}

namespace Autodesk.ZenlaTro.PnP3dAutoCADCPPLib
{
}
