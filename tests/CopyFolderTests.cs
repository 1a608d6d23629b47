/*
 * Checks PnP3DContentCopyFile.CopyFolder on fresh folders under the system temp path: a recursive
 * copy into a destination that does not exist yet, the overwrite flag, and a missing source.
 */
using System;
using System.IO;
using Xunit;

namespace PnP3dContentMgd.Tests
{
    public class CopyFolderTests
    {
        private static string NewFolder()
        {
            // The GUID in "N" format (32 hex digits, no hyphens) makes each path unique per call,
            // so tests never see each other's files. The folder itself is not created here.
            return Path.Combine(Path.GetTempPath(), "PnP3dCopyTests-" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void CopyFolder_CopiesTheWholeTree()
        {
            string source = NewFolder();
            string destination = NewFolder();
            Directory.CreateDirectory(Path.Combine(source, "a", "b"));
            File.WriteAllText(Path.Combine(source, "top.txt"), "top");
            File.WriteAllText(Path.Combine(source, "a", "b", "deep.txt"), "deep");

            // The destination does not exist beforehand, so CopyFolder is expected to create it
            // and the nested a/b folders. The last argument is a message text, which the other
            // tests leave out.
            Assert.True(PnP3DContentCopyFile.CopyFolder(source, destination, false, "Copying content"));

            Assert.Equal("top", File.ReadAllText(Path.Combine(destination, "top.txt")));
            Assert.Equal("deep", File.ReadAllText(Path.Combine(destination, "a", "b", "deep.txt")));
        }

        [Fact]
        public void CopyFolder_ReplacesAnExistingFileOnlyWithOverwrite()
        {
            string source = NewFolder();
            string destination = NewFolder();
            Directory.CreateDirectory(source);
            Directory.CreateDirectory(destination);
            File.WriteAllText(Path.Combine(source, "f.txt"), "new");
            File.WriteAllText(Path.Combine(destination, "f.txt"), "old");

            // Without overwrite the existing file keeps "old", yet the call still reports success.
            Assert.True(PnP3DContentCopyFile.CopyFolder(source, destination, false));
            Assert.Equal("old", File.ReadAllText(Path.Combine(destination, "f.txt")));

            Assert.True(PnP3DContentCopyFile.CopyFolder(source, destination, true));
            Assert.Equal("new", File.ReadAllText(Path.Combine(destination, "f.txt")));
        }

        [Fact]
        public void CopyFolder_FailsOnAMissingSource()
        {
            string destination = NewFolder();

            // A source that does not exist makes CopyFolder return false, and the destination is
            // left uncreated.
            Assert.False(PnP3DContentCopyFile.CopyFolder(NewFolder(), destination, true));
            Assert.False(Directory.Exists(destination));
        }
    }
}
