// The host's part: browse a vault folder and checksum a local file through the WelnoVik wrapper.
// Usage: example VAULT_PATH LOCAL_FILE   (the vault is the folder named by VAULT_DIR)
using System;
using WelnoVik;

class Program
{
    static int Main(string[] args)
    {
        GALVEFENProviderWrapper wrapper = GALVEFENProviderWrapper.GetGALVEFENProviderWrapper();
        VaultFolderList list = VaultFolderList.GetVaultFolderList();
        // NewVaultFolder returns the new slot's index, so folder is that fresh, empty VaultFolder.
        VaultFolder folder = list.GetVaultFolder(list.NewVaultFolder());

        // GetFolderByPath returns null on failure and BuildCache(null) returns false, so either
        // failure lands here.
        if (!folder.BuildCache(VaultFolder.GetFolderByPath(args[0])))
        {
            Console.WriteLine("cannot browse " + args[0] + ": error " + wrapper.GetVaultStatus().GetLastExceptionErrorCode());
            return 1;
        }

        Console.WriteLine("parent: " + (folder.GetParent() == null ? "(none)" : folder.GetParent().Name));
        for (int i = 0; i < folder.NumFolders(); i++)
            Console.WriteLine("folder: " + folder.GetFolder(i).Name);
        for (int i = 0; i < folder.NumFiles(); i++)
            Console.WriteLine("file: " + folder.GetFile(i).Name);

        // Prints -1 when the local file does not exist.
        Console.WriteLine("checksum of " + args[1] + ": " + wrapper.GetChecksumCache().FindChecksum(args[1], true));
        return 0;
    }
}
