/*
 * Tests VaultFolder browsing of the temporary vault that TestVault makes, and what it gives when a
 * vault call fails. They also test how VaultFolderList hands out, replaces and clears its slots.
 */
using System;
using System.Runtime.InteropServices;
using Vault6WebServices.VaultDocumentService;
using WelnoVik;
using Xunit;

public class VaultFolderTests
{
    [Fact]
    public void BuildCacheListsUncloakedSubfoldersAndFilesSortedWithTheParent()
    {
        Assert.NotNull(TestVault.Dir);
        Folder root = VaultFolder.GetVaultRoot();
        VaultFolder folder = new VaultFolder();

        Assert.True(folder.BuildCache(root));
        Assert.Null(folder.GetParent());
        // The vault holds Beta, .Cloaked and Alpha, and its two files are written out of order.
        // The count of 2 and the order Alpha, Beta, a.dwg, b.dwg show that cloaked folders are
        // left out and both lists come back sorted.
        Assert.Equal(2, folder.NumFolders());
        Assert.Equal("Alpha", folder.GetFolder(0).Name);
        Assert.Equal("Beta", folder.GetFolder(1).Name);
        Assert.Null(folder.GetFolder(2));
        Assert.Equal(2, folder.NumFiles());
        Assert.Equal("a.dwg", folder.GetFile(0).Name);
        Assert.Equal("b.dwg", folder.GetFile(1).Name);

        // A listing and a path lookup must agree on ids, which the stub gives each directory the
        // first time it is seen. Building by that id makes Alpha the root and the vault root its
        // parent.
        long iAlpha = folder.GetFolder(0).Id;
        Assert.Equal(iAlpha, VaultFolder.GetFolderByPath("$/Alpha").Id);
        Assert.True(folder.BuildCache(iAlpha));
        Assert.Equal("Alpha", folder.GetRoot().Name);
        Assert.Equal(root.Id, folder.GetParent().Id);
        Assert.Equal(0, folder.NumFolders());
        Assert.Equal("part.ipt", folder.GetFile(0).Name);
    }

    [Fact]
    public void FailedVaultCallGivesFalseOrNullAndRecordsTheFaultsCode()
    {
        Assert.NotNull(TestVault.Dir);
        VaultStatus status = GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetVaultStatus();
        int iExpected = 0;
        try
        {
            // The same failing call made directly gives the HRESULT that BuildCache must record in
            // the shared VaultStatus.
            GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetDocumentService().GetFolderById(999999);
        }
        catch (Exception ex)
        {
            iExpected = Marshal.GetHRForException(ex);
        }
        VaultFolder folder = new VaultFolder();

        Assert.NotEqual(0, iExpected);
        // A failed build returns false and leaves no folders or files. Missing or null paths and a
        // null folder give null or false rather than throwing.
        Assert.False(folder.BuildCache(999999));
        Assert.Equal(iExpected, status.GetLastExceptionErrorCode());
        Assert.Equal(0, folder.NumFolders());
        Assert.Equal(0, folder.NumFiles());
        Assert.Null(VaultFolder.GetFolderByPath("$/NoSuchFolder"));
        Assert.Null(VaultFolder.GetFolderByPath(null));
        Assert.False(folder.BuildCache((Folder)null));
    }

    [Fact]
    public void FolderListHandsOutIndicesAndIgnoresThoseOutOfRange()
    {
        VaultFolderList list = VaultFolderList.GetVaultFolderList();
        int iFirst = list.NewVaultFolder();
        int iSecond = list.NewVaultFolder();
        VaultFolder other = new VaultFolder();

        // Indices come in sequence. Deleting one empties only its slot, and setting or deleting
        // outside the list is ignored.
        Assert.Equal(iFirst + 1, iSecond);
        Assert.NotNull(list.GetVaultFolder(iFirst));
        list.SetVaultFolder(iFirst, other);
        Assert.Same(other, list.GetVaultFolder(iFirst));
        list.DeleteVaultFolder(iFirst);
        Assert.Null(list.GetVaultFolder(iFirst));
        Assert.NotNull(list.GetVaultFolder(iSecond));

        list.SetVaultFolder(iSecond + 1, other);
        list.DeleteVaultFolder(-1);
        Assert.Null(list.GetVaultFolder(iSecond + 1));
        Assert.Null(list.GetVaultFolder(-1));

        list.DeleteAll();
        Assert.Null(list.GetVaultFolder(iSecond));
    }
}
