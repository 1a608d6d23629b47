using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.ZenlaTro.PnP3dContentMgd;

namespace PnP3dContentExample
{
    // Does the host program's part: sets the content root, gets the content manager, finds the "P3D"
    // adapter and prints a script's metadata and the script groups.
    // Arguments: [content root (default: the shipped content/)] [script name (default: MyGateValve)]
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string contentRoot = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "content"));
            string scriptName = args.Length > 1 ? args[1] : "MyGateValve";

            PnP3dContentAdapter.setContentRootPath(contentRoot);
            PnP3dACPAdapter adapter = (PnP3dACPAdapter)PnP3dContentManager.getContentManager().findAdapterByContentDomain("P3D");

            PnP3dACPScript script = adapter.getMetaData(scriptName);
            if (null == script)
            {
                Console.WriteLine("No such script found: " + scriptName);
                return 1;
            }
            Console.WriteLine("Script:     " + script.Name);
            Console.WriteLine("Short tip:  " + adapter.getTooltipShort(script.Name));
            Console.WriteLine("Long tip:   " + adapter.getTooltipLong(script.Name));
            Console.WriteLine("Parameters: " + adapter.getCompoundMetaData(script.Params));
            Console.WriteLine("Groups:");
            foreach (string group in adapter.getGroupNames())
            {
                Console.WriteLine("  " + group + ": " + string.Join(", ", adapter.getScripts(group).ToArray()));
            }
            return 0;
        }
    }
}
