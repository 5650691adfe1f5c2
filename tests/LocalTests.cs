/*
 * xUnit tests of two local parts: VaultWorkspace's root, path trimming and library list, and the
 * checksum cache's lookup, creation and refresh after a file changes.
 */
using System;
using System.IO;
using WelnoVik;
using Xunit;

public class LocalTests
{
    [Fact]
    public void WorkspaceKeepsRootAndLibrariesAndCutsFileFromPath()
    {
        VaultWorkspace workspace = new VaultWorkspace();

        Assert.False(workspace.Exists());
        // Setting the folder of the entry at index -1 is what turns Exists true here.
        workspace.GetLibraryWorkspace(-1).mWorkspace = Path.GetTempPath();
        Assert.True(workspace.Exists());

        Assert.Equal("$", workspace.GetRoot());
        Assert.Equal("$", workspace.RemoveFileFromPath("drawing.dwg"));
        workspace.SetRoot("$/Designs");
        Assert.Equal("$/Designs", workspace.GetRoot());
        // The cut is at the last backslash even when a later '/' follows, leaving C:\work/a. With
        // no backslash the last '/' is used, and a bare file name gives the root set above.
        Assert.Equal(@"C:\work/a", workspace.RemoveFileFromPath(@"C:\work/a\b/c.dwg"));
        Assert.Equal("$/Designs/Parts", workspace.RemoveFileFromPath("$/Designs/Parts/bolt.ipt"));
        Assert.Equal("$/Designs", workspace.RemoveFileFromPath("bolt.ipt"));

        // A null folder or vault root is refused and nothing is added, so the count below is 1.
        Assert.False(workspace.AddLibraryWorkspace(null, "$/Lib"));
        Assert.False(workspace.AddLibraryWorkspace(@"C:\Lib", null));
        Assert.True(workspace.AddLibraryWorkspace(@"C:\Lib", "$/Lib"));
        Assert.Equal(1, workspace.NumLibraryWorkspaces());
        Assert.Equal(@"C:\Lib", workspace.GetLibraryWorkspace(0).mWorkspace);
        Assert.Equal("$/Lib", workspace.GetLibraryWorkspace(0).mVaultRoot);
        Assert.Null(workspace.GetLibraryWorkspace(1));
        Assert.Null(workspace.GetLibraryWorkspace(-2));
    }

    [Fact]
    public void ChecksumIsComputedOnceAndAgainWhenTheFileChanges()
    {
        ChecksumCache cache = GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetChecksumCache();
        string strFile = Path.Combine(Path.GetTempPath(), "welnovik-checksum-" + Guid.NewGuid().ToString("N"));
        File.WriteAllText(strFile, "123456789");

        // Looking up with create unset and no entry yet gives -1.
        Assert.Equal(-1, cache.FindChecksum(strFile, false));
        // Expected values are each text's CRC-32 read as a signed int, and the second lookup hits
        // the entry made here.
        Assert.Equal(unchecked((int)0xCBF43926), cache.FindChecksum(strFile, true));
        Assert.Equal(unchecked((int)0xCBF43926), cache.FindChecksum(strFile, false));

        File.WriteAllText(strFile, "The quick brown fox jumps over the lazy dog");
        // A fixed past write time makes the date surely differ from the cached one, even if both
        // writes fall within the clock's resolution, so the lookup recomputes.
        File.SetLastWriteTime(strFile, new DateTime(2020, 1, 1));
        Assert.Equal(0x414FA339, cache.FindChecksum(strFile, false));

        File.Delete(strFile);
        // A file that no longer exists gives -1 even with create set.
        Assert.Equal(-1, cache.FindChecksum(strFile, true));
    }
}
