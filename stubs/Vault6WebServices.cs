// Stand-in for the Autodesk Vault 6 web-service proxies (namespace Vault6WebServices), which can't
// be had here. It holds only what WelnoVik calls. DocumentService serves a folder of this machine as
// the vault: the one named by VAULT_DIR (the current directory when unset) is the root "$", each
// subdirectory a vault folder (cloaked when its name starts with '.'), each file a vault file.
// Sign-in is not rebuilt: SecurityService does nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Vault6WebServices.VaultSecurityService
{
    public class SecurityService
    {
    }
}

namespace Vault6WebServices.VaultDocumentService
{
    public class Folder
    {
        public long Id;
        public long ParId;
        public string Name;
        public bool Cloaked;
    }

    public class File
    {
        public string Name;
    }

    public class DocumentService
    {
        private string mRootDir;

        // A folder's id is its index here: ids are handed out as folders are first seen.
        private List<string> mDirs;

        public DocumentService()
        {
            string strDir = Environment.GetEnvironmentVariable("VAULT_DIR");

            if (string.IsNullOrEmpty(strDir))
                strDir = Environment.CurrentDirectory;

            this.mRootDir = Path.GetFullPath(strDir).TrimEnd(Path.DirectorySeparatorChar);
            this.mDirs = new List<string>();
            this.mDirs.Add(this.mRootDir);
        }

        public Folder GetFolderRoot()
        {
            return this.MakeFolder(this.mRootDir);
        }

        public Folder GetFolderById(long iId)
        {
            return this.MakeFolder(this.GetDir(iId));
        }

        public Folder GetFolderByPath(string strPath)
        {
            string[] names = strPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (names.Length == 0 || names[0] != "$")
                throw new ArgumentException("Not a vault path: " + strPath);

            string strDir = this.mRootDir;
            for (int i = 1; i < names.Length; i++)
                strDir = Path.Combine(strDir, names[i]);

            if (!Directory.Exists(strDir))
                throw new ArgumentException("No such vault folder: " + strPath);

            return this.MakeFolder(strDir);
        }

        public Folder[] GetFoldersByParentId(long iParentId, bool bRecurse)
        {
            List<Folder> folders = new List<Folder>();

            foreach (string strDir in Directory.GetDirectories(this.GetDir(iParentId)))
            {
                Folder folder = this.MakeFolder(strDir);

                folders.Add(folder);
                if (bRecurse)
                    folders.AddRange(this.GetFoldersByParentId(folder.Id, true));
            }
            return folders.ToArray();
        }

        public File[] GetLatestFilesByFolderId(long iFolderId, bool bIncludeHidden)
        {
            List<File> files = new List<File>();

            foreach (string strFile in Directory.GetFiles(this.GetDir(iFolderId)))
            {
                File file = new File();

                file.Name = Path.GetFileName(strFile);
                if (bIncludeHidden || !file.Name.StartsWith("."))
                    files.Add(file);
            }
            return files.ToArray();
        }

        private string GetDir(long iId)
        {
            if (iId < 0 || iId >= this.mDirs.Count || !Directory.Exists(this.mDirs[(int) iId]))
                throw new ArgumentException("No vault folder with id " + iId);

            return this.mDirs[(int) iId];
        }

        private long GetId(string strDir)
        {
            int iId = this.mDirs.IndexOf(strDir);
            if (iId == -1)
            {
                this.mDirs.Add(strDir);
                iId = this.mDirs.Count - 1;
            }
            return iId;
        }

        private Folder MakeFolder(string strDir)
        {
            Folder folder = new Folder();

            strDir = Path.GetFullPath(strDir).TrimEnd(Path.DirectorySeparatorChar);
            folder.Id = this.GetId(strDir);
            if (strDir == this.mRootDir)
            {
                folder.Name = "$";
                folder.ParId = -1;
            }
            else
            {
                folder.Name = Path.GetFileName(strDir);
                folder.ParId = this.GetId(Path.GetDirectoryName(strDir));
            }
            folder.Cloaked = folder.Name.StartsWith(".");
            return folder;
        }
    }
}
