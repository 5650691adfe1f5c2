/*
 * Provides the managed side of a vault client: a process-wide GALVEFENProviderWrapper singleton
 * lazily creates and hands out the document and security web service proxies, the workspace map,
 * the status holder and the checksum cache, and it owns a 608-byte native provider block taken
 * from the unmanaged heap. VaultFolder asks that singleton for the document service to load one
 * folder's files and non-cloaked subfolders, sorted by name. VaultFolderList keeps VaultFolder
 * objects in an index-addressed list so callers can refer to them by integer handle. Service
 * failures are caught and turned into an HRESULT stored in VaultStatus, so a false or null return
 * is followed by a read of GetLastExceptionErrorCode. VaultWorkspace maps local workspace folders
 * to vault roots, and Security round-trips strings through DES and Base64.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace WelnoVik 
{
    
    /// <summary>
    /// Records the error code of the most recent exception reported through SendExceptionMessage
    /// and holds a native client-access pointer supplied by the caller; the wrapper singleton hands
    /// out one shared instance.
    /// </summary>
    public class VaultStatus
    {
        private const int mMaxBufferSize = 2048;

        /// <summary>
        /// Native callback pointer, null until SetIATSClientAccess stores one; this class only
        /// keeps it and never dereferences it, so its lifetime belongs to whoever passed it in.
        /// </summary>
        private unsafe IATSClientAccess* mpIATSClientAccess;
        /// <summary>
        /// -1 means no exception has been reported yet; afterwards it holds the HRESULT of the
        /// latest one, overwriting any earlier value.
        /// </summary>
        private long mLastErrorCode;
        public unsafe VaultStatus()
        {
            this.mpIATSClientAccess = null;
            this.mLastErrorCode = -1;
        }
        public unsafe void SetIATSClientAccess(IATSClientAccess* pCallback)
        {
            this.mpIATSClientAccess = pCallback;
        }
        public long GetLastExceptionErrorCode()
        {
            return this.mLastErrorCode;
        }
        /// <summary>
        /// Converts the exception to its HRESULT with Marshal.GetHRForException and keeps it for
        /// GetLastExceptionErrorCode; stored as a long, a failure HRESULT stays negative, e.g.
        /// 0x80004005 reads back as -2147467259.
        /// </summary>
        public void SendExceptionMessage(System.Exception ex, [MarshalAs(UnmanagedType.U1)] bool bShowMessage)
        {
            this.mLastErrorCode = Marshal.GetHRForException(ex);
        }

        public void ReleaseResources()
        {
            System.GC.SuppressFinalize(this);
        }
        
    }

    public class VaultManager
    {
    }

    /// <summary>
    /// Pairs a local workspace folder with the vault root it corresponds to; VaultWorkspace
    /// compares both case-insensitively.
    /// </summary>
    public class WorkspaceEntry
    {
        public string mWorkspace;

        public string mVaultRoot;
    }

    /// <summary>
    /// Keeps an ordered list of WorkspaceEntry objects in which index 0 is the default entry made
    /// by the constructor and indices 1 and up are library workspaces; SetRoot, GetRoot,
    /// GetWorkspace and Exists act only on index 0, while the library accessors shift their index
    /// by one to skip it.
    /// </summary>
    public class VaultWorkspace
    {
        private System.Collections.ArrayList mWorkspaces; 
        private bool mEnforced;

        public VaultWorkspace()
        {
            this.mWorkspaces = new System.Collections.ArrayList();
            WorkspaceEntry defCase = new WorkspaceEntry();

            // The default entry starts with the vault root "$" and an empty workspace, and Exists
            // reports false for it while the workspace stays empty.
            defCase.mVaultRoot = WelnoVik.VaultDefs.DEFAULT_VAULT_ROOT;
            defCase.mWorkspace = "";

            this.mWorkspaces.Add(defCase);
            this.mEnforced = false;
        }

        public void SetRoot(string strRoot)
        {
            ((WorkspaceEntry)mWorkspaces[0]).mVaultRoot = strRoot;
        }

        public string GetRoot()
        {
            return ((WorkspaceEntry)mWorkspaces[0]).mVaultRoot;
        }

        public string GetWorkspace()
        {
            return ((WorkspaceEntry)mWorkspaces[0]).mWorkspace;
        }

        /// <summary>
        /// Returns the flag as a one-byte boolean for native callers; the constructor sets it to
        /// false and nothing in this class changes it.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsEnforced()
        {
	        return this.mEnforced;
        }

        /// <summary>
        /// An empty workspace returns false before a DirectoryInfo is built, since DirectoryInfo
        /// throws on an empty path; otherwise the result is whether that directory is present on
        /// disk.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Exists()
        {
            if (this.GetWorkspace().Length == 0)
                return false;

            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(((WorkspaceEntry)mWorkspaces[0]).mWorkspace);

            return info.Exists;
        }

        /// <summary>
        /// Appends a library entry after the default one and returns true; a null workspace or
        /// vault root returns false and adds nothing. Duplicates are not checked, so the same pair
        /// added twice gives two entries.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddLibraryWorkspace(string strWorkspace, string strVaultRoot) 
        {
            if (strWorkspace != null &&  strVaultRoot != null)
            {
                WorkspaceEntry entry = new WorkspaceEntry();

                entry.mVaultRoot = strVaultRoot;
                entry.mWorkspace = strWorkspace;

                mWorkspaces.Add(entry);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Leaves out the default entry at index 0, so a fresh instance reports 0 and after two
        /// AddLibraryWorkspace calls reports 2.
        /// </summary>
        public int NumLibraryWorkspaces()
        {
	        return this.mWorkspaces.Count - 1; 
        }

        /// <summary>
        /// Takes a zero-based library index and adds one to reach the list slot: 0 returns the
        /// first added library entry, an index at or past NumLibraryWorkspaces returns null, and -1
        /// maps to slot 0 and returns the default entry.
        /// </summary>
        public WorkspaceEntry GetLibraryWorkspace(int iIndex)
        {
            iIndex += 1;
            if (0 <= iIndex && iIndex < this.mWorkspaces.Count)
                return ((WorkspaceEntry)this.mWorkspaces[iIndex]);
            return null;
        }

        /// <summary>
        /// Cuts at the final backslash, or, only when no backslash is present, at the final forward
        /// slash, dropping the delimiter: "C:\Work\a.dwg" gives "C:\Work", "$/Designs/a.dwg" gives
        /// "$/Designs", and a bare "a.dwg" falls back to the default vault root from GetRoot.
        /// </summary>
        public string RemoveFileFromPath(string strFilename)
        {
            int iPos = strFilename.LastIndexOf(VaultDefs.PATH_DELIM);
            if (iPos == -1)
                iPos = strFilename.LastIndexOf(VaultDefs.VIRTUAL_PATH_DELIM);

            if (iPos > -1)
                return strFilename.Substring(0, iPos);
            else
                return GetRoot();
        }

        /// <summary>
        /// Bounds-checked lookup that returns null instead of throwing for an index outside the
        /// list.
        /// </summary>
        private WorkspaceEntry GetWorkspaceEntry(int iIndex)
        {
            if (iIndex >= 0 && iIndex < mWorkspaces.Count)
                return ((WorkspaceEntry)mWorkspaces[iIndex]);    
            else
                return null;
        }

        /// <summary>
        /// Scans from index 0 for the first entry whose workspace followed by a backslash is a
        /// case-insensitive prefix of the filename, writes that index through iIndex and returns
        /// what follows the workspace. The appended delimiter keeps "C:\Work" from matching
        /// "C:\Work2\a.dwg"; workspace "C:\Work" with "c:\work\sub\a.dwg" yields "\sub\a.dwg",
        /// keeping the leading backslash. With no match iIndex stays -1 and null is returned.
        /// </summary>
        private unsafe string RemoveWorkspace(string strFilename, int* iIndex)
        {
	        int i;
	        *iIndex = -1;
	        for (i = 0; i < this.mWorkspaces.Count; i++)
	        {
		        WorkspaceEntry entry = this.GetWorkspaceEntry( i );
		        // For the default entry's empty workspace this prefix is a lone backslash, so that
		        // entry matches only filenames that begin with a backslash.
		        String workspace = String.Concat( entry.mWorkspace.ToLower(), VaultDefs.PATH_DELIM );
                if (strFilename.ToLower().StartsWith(workspace) == true)
		        {
			        *iIndex = i;
			        break;
		        }
	        }
	        if (*iIndex == -1)
		        return null;
	
            WorkspaceEntry e = GetWorkspaceEntry(*iIndex);

            return strFilename.Substring(e.mWorkspace.Length);
        }

        /// <summary>
        /// Scans from the last entry down to index 0 and takes the first whose vault root is a
        /// case-insensitive prefix, so library roots are tried before the default "$", which
        /// prefixes every vault path. With "$" at 0 and "$/Designs" at 1, "$/Designs/a.dwg" matches
        /// index 1 and returns "/a.dwg"; the root is tested as is, with no delimiter appended.
        /// </summary>
        private unsafe string RemoveVaultRoot(string strFilename, int* iIndex)
        {
	        string sVaultroot = null;
	        int i;
	        *iIndex = -1;
	        for (i = this.mWorkspaces.Count-1; i >= 0; i--)
	        {
                WorkspaceEntry e = (WorkspaceEntry)mWorkspaces[i];
		        sVaultroot = e.mVaultRoot.ToLower();
                if (strFilename.ToLower().StartsWith(sVaultroot) == true)
		        {
			        *iIndex = i;
			        break;
		        }
	        }
	        if (*iIndex == -1)
		        return null;
	
	        // sVaultroot still holds the matched entry's lower-cased root because the loop breaks
	        // right after the match; its length cuts the prefix from the original-case filename.
	        return strFilename.Substring( sVaultroot.Length );
        }

        public void ReleaseResources()
        {
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// The initial checksum of -1 equals what FindChecksum returns when no entry exists, so a
    /// caller cannot tell a missing entry from one still at its starting value.
    /// </summary>
    [Serializable]
    public class ChecksumCacheEntry
    {
        public int mChecksum;
        public long mChecksumModifiedDate;
        public bool mTouched;

        public ChecksumCacheEntry()
        {
            this.mChecksum = -1;
            this.mChecksumModifiedDate = 0;
            this.mTouched = false;
        }
    }

    public partial class ChecksumCache
    {
        protected System.Collections.Hashtable mCache;
        public ChecksumCache()
        {
            this.mCache = new System.Collections.Hashtable();
        }

        /// <summary>
        /// Fetches the entry through GetChecksumCache, passing bCreate on, and returns its
        /// checksum, or -1 when no entry comes back.
        /// </summary>
        public int FindChecksum(string strFilename, [MarshalAs(UnmanagedType.U1)] bool bCreate)
        {
            ChecksumCacheEntry pCacheEntry = this.GetChecksumCache(strFilename, bCreate);
            if (pCacheEntry != null)
                return pCacheEntry.mChecksum;
            else
                return -1;
        }

        /// <summary>
        /// Returns the last write time as a Windows file time, a UTC count of 100-nanosecond
        /// intervals, the same long form as ChecksumCacheEntry.mChecksumModifiedDate, so dates
        /// compare as plain numbers.
        /// </summary>
        protected long GetModifiedDate(string strFilename)
        {
            DateTime currentTime = new System.IO.FileInfo(strFilename).LastWriteTime;

            return currentTime.ToFileTime();
        }
    }

    /// <summary>
    /// The first GetHINSTANCE call asks Marshal.GetHINSTANCE for the native handle of the executing
    /// assembly's first module and stores it in a static field; later calls return the stored
    /// pointer.
    /// </summary>
    public class VaultMarshal
    {
        private static unsafe HINSTANCE__* mhInstance = null;

        public static unsafe HINSTANCE__* GetHINSTANCE()
        {

	        if (mhInstance == null)
	        {	
                mhInstance = (HINSTANCE__*)Marshal.GetHINSTANCE(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0]).ToPointer();
	        }

	        return mhInstance;
        }
    }

    /// <summary>
    /// PATH_DELIM is one backslash and UNC_START two, as the C# escapes show; DEFAULT_VAULT_ROOT
    /// seeds VaultWorkspace's default entry and is what RemoveFileFromPath returns for names
    /// without a delimiter.
    /// </summary>
    public class VaultDefs
    {
	    public static string VIRTUAL_PATH_DELIM	        = "/";
	    public static string PATH_DELIM		            = "\\";
	    public static string UNC_START			        = "\\\\";
	    public static string DEFAULT_VAULT_ROOT	        = "$";
	    public static string WELNOVIK_INI_FILE	        = "WelnoVik.ini";
	    public static string EXPLORER_FILTER_DELIM	    = ";";
	    public static string EXPLORER_FILTER_PREFIX	    = "*";
	    public static string EXPLORER_FILTER_ALL_FILES  = "*.*";
	    public static string EXPLORER_FILTER_EXT		= ".";
	    public static string DWF_EXT				    = ".dwf";
    }

    /// <summary>
    /// Opaque 608-byte native block: StructLayout Size reserves the whole size while the one
    /// declared field covers only its start. operator_new pairs AllocHGlobal with FreeHGlobal in
    /// operator_delete, so a block from one must be released only through the other.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 608)]
    [NativeCppClass]
    [MiscellaneousBits(64)]
    [DebugInfoInPDB]
    public struct GALVEFENProvider
    {
        private long mData;

        public static unsafe void* operator_new(uint iSize)
        {
            return Marshal.AllocHGlobal((int) iSize).ToPointer();
        }

        /// <summary>
        /// Overwrites the whole block at that with a default value, zeroing all 608 bytes, and
        /// returns the same pointer; nothing is allocated here.
        /// </summary>
        public static unsafe GALVEFENProvider* GetInstance(GALVEFENProvider* that)
        {
            *that = new GALVEFENProvider();
            return that;
        }

        public static unsafe void operator_delete(void* that)
        {
            Marshal.FreeHGlobal(new IntPtr(that));
        }
    }

    /**
     * Member variables:
     *  mUnmanaged                      : Primary interface pointer
     */
    public class GALVEFENProviderWrapper
    {
        // Member variables:
        unsafe WelnoVik.GALVEFENProvider* mUnmanaged;
 
        /// <summary>
        /// Each service and helper field is null until its Get method first runs and creates it;
        /// from then on that getter returns the same object.
        /// </summary>
        Vault6WebServices.VaultSecurityService.SecurityService mSecSvc;
        Vault6WebServices.VaultDocumentService.DocumentService mDocSvc;
        VaultManager mVaultManager;
        VaultWorkspace mVaultWorkspace;
        VaultStatus mVaultStatus;
        ChecksumCache mChecksumCache;

        /*  Static methods      */
        static GALVEFENProviderWrapper mATSPW = null;
        /// <summary>
        /// Creates the process-wide instance on first call; VaultFolder and its static helpers
        /// reach the document service and VaultStatus through it, so they share one proxy and one
        /// stored error code.
        /// </summary>
        public static GALVEFENProviderWrapper GetGALVEFENProviderWrapper()
        {
            if (GALVEFENProviderWrapper.mATSPW == null)
                GALVEFENProviderWrapper.mATSPW = new GALVEFENProviderWrapper();

            return GALVEFENProviderWrapper.mATSPW;
        }

        public unsafe GALVEFENProviderWrapper()
        {
	        mUnmanaged = null;
	        // Allocates exactly the 608 bytes declared for GALVEFENProvider and zeroes them
	        // through GetInstance. completed stays false only if GetInstance throws, and then the
	        // finally block frees the memory before the exception leaves; a null pointer leaves
	        // mUnmanaged null.
	        GALVEFENProvider* memory = (GALVEFENProvider*)GALVEFENProvider.operator_new(608);

	        bool completed = false;
	        GALVEFENProvider* provider;
	        try 
	        {
		        if (memory != null)
		        {
			        provider = GALVEFENProvider.GetInstance(memory);
			        completed = true;
		        }
		        else
		        {
			        provider = null;
			        completed = true;
		        }
	        }
	        finally
	        {
		        if (!completed)
		        {
			        GALVEFENProvider.operator_delete(memory);
		        }
	        }
	        mUnmanaged = provider;
	        
	        // mChecksumCache is not assigned here and keeps its default null until
	        // GetChecksumCache creates it.
	        mSecSvc = null;
	        mDocSvc = null;
	        mVaultManager = null;
	        mVaultStatus = null;
	        mVaultWorkspace = null;
	

        }

        public unsafe WelnoVik.GALVEFENProvider* Unmanaged()
        {
	        return this.mUnmanaged;
        }

        public Vault6WebServices.VaultSecurityService.SecurityService GetSecurityService()
        {
            if (this.mSecSvc == null)
                this.mSecSvc = new Vault6WebServices.VaultSecurityService.SecurityService();

            return this.mSecSvc;
        }

        public Vault6WebServices.VaultDocumentService.DocumentService GetDocumentService()
        {
            if (this.mDocSvc == null)
                this.mDocSvc = new Vault6WebServices.VaultDocumentService.DocumentService();

            return this.mDocSvc;
        }

        public VaultManager GetVaultManager()
        {
            if (this.mVaultManager == null)
                this.mVaultManager = new VaultManager();

            return this.mVaultManager;
        }

        public VaultWorkspace GetVaultWorkspace()
        {
            if (this.mVaultWorkspace == null)
                this.mVaultWorkspace = new VaultWorkspace();

            return this.mVaultWorkspace;
        }

        public VaultStatus GetVaultStatus()
        {
            if (this.mVaultStatus == null)
	            this.mVaultStatus = new VaultStatus();

            return this.mVaultStatus;
        }

        public ChecksumCache GetChecksumCache()
        {
            if( this.mChecksumCache == null )
	            this.mChecksumCache = new ChecksumCache();

            return this.mChecksumCache;
        }

        public void ReleaseResources()
        {
            System.GC.SuppressFinalize(this);
        }
    } //endclass GALVEFENProviderWrapper

    /// <summary>
    /// Caches one vault folder's contents: the folder itself, its parent, its files and its
    /// non-cloaked child folders, all fetched from the shared document service. BuildCache fills
    /// the cache; NumFiles/GetFile and NumFolders/GetFolder read it by index in the name order
    /// BuildCache sets at its end.
    /// </summary>
    public class VaultFolder
    {
        Vault6WebServices.VaultDocumentService.Folder mRootFolder;
        Vault6WebServices.VaultDocumentService.Folder mParentFolder;
        Vault6WebServices.VaultDocumentService.File[] mFiles;
        Vault6WebServices.VaultDocumentService.Folder[] mFolders;

        public VaultFolder()
        {
            mRootFolder = null;
            mParentFolder = null;
            mFiles = null;
            mFolders = null;
        }

        /// <summary>
        /// Clears the cached lists first so a failed call never leaves data from an earlier folder,
        /// then records rootFolder and loads its files and children. A null folder returns false
        /// with the root cleared; on a service exception the lists and parent are cleared, the
        /// HRESULT goes to VaultStatus and false is returned, while mRootFolder keeps the folder
        /// passed in.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool BuildCache( Vault6WebServices.VaultDocumentService.Folder rootFolder )
        {
            this.mParentFolder = null;
            this.mFiles = null;
            this.mFolders = null;

            this.mRootFolder = rootFolder;

            if (rootFolder != null)
            {
                Vault6WebServices.VaultDocumentService.DocumentService docSvc =
                    GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetDocumentService();

                try
                {
                    this.mFiles = docSvc.GetLatestFilesByFolderId(this.mRootFolder.Id, true);
                    this.mFolders = null;

                    Vault6WebServices.VaultDocumentService.Folder[] allFolders = docSvc.GetFoldersByParentId(this.mRootFolder.Id, false);

                    // Cloaked folders are dropped in two passes, one to count and one to copy, so
                    // the array is sized exactly: five children with two cloaked give a
                    // three-element array, and if all are cloaked mFolders stays null and
                    // NumFolders reports 0.
                    if (allFolders != null)
                    {
                        // count that entries for the new folder array.
                        int numFolders = 0;
                        // Get the number of folders that are not cloaked.
                        for ( int i = 0; i < allFolders.Length; i++)
                        {
                            if (!allFolders[i].Cloaked)
                            {
                                numFolders++;
                            }
                        }

                        // Only go if we have at least 1 folder
                        if (numFolders > 0)
                        {
                            this.mFolders = new Vault6WebServices.VaultDocumentService.Folder[numFolders];
                            numFolders = 0;

                            // Copy the entries that are not cloaked to the new array.
                            for (int i = 0; i < allFolders.Length; i++)
                            {
                                Vault6WebServices.VaultDocumentService.Folder folder = allFolders[i];
                                if (!folder.Cloaked)
                                {
                                    this.mFolders[numFolders] = folder;
                                    numFolders++;
                                }
                            }
                        }
                    }

                    // A ParId of -1 skips the parent lookup and leaves mParentFolder null.
                    if (this.mRootFolder.ParId != -1)
                        this.mParentFolder = docSvc.GetFolderById(this.mRootFolder.ParId);
                } 
                catch (System.Exception ex)
                {
		            this.mFiles = null;
		            this.mFolders = null;
		            this.mParentFolder = null;
                    WelnoVik.GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetVaultStatus().SendExceptionMessage(ex, false);
		            return false;
                }

                // Sorting runs after the try block with the name comparers at the end of this
                // file, so GetFile and GetFolder indices follow culture-aware, case-sensitive name
                // order.
                if (this.mFiles != null)
	                System.Array.Sort(this.mFiles, new myIComparerFiles());
    
                if (this.mFolders != null)
	                System.Array.Sort(this.mFolders, new myIComparerFolders());

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Clears every field, the root included, then fetches the folder by ID and hands it to the
        /// other overload, which handles its own service errors. This catch covers a failing
        /// GetFolderById: the error is stored in VaultStatus and false is returned with the cache
        /// empty.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool BuildCache( long iID )
        {
            this.mRootFolder = null;
	        this.mParentFolder = null;
	        this.mFiles = null;
	        this.mFolders = null;
	
            Vault6WebServices.VaultDocumentService.DocumentService docSvc =
                    GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetDocumentService();
            try
            {
                Vault6WebServices.VaultDocumentService.Folder folder = docSvc.GetFolderById(iID);

                return BuildCache(folder);
            }
            catch (Exception ex)
            {
                GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetVaultStatus().SendExceptionMessage(ex, false);
            }
            return false;
        }

        /// <summary>
        /// Returns the object to the state of a new instance, so NumFiles and NumFolders report 0.
        /// </summary>
        public void Empty()
        {
            this.mRootFolder = null;
	        this.mParentFolder = null;
	        this.mFiles = null;
	        this.mFolders = null;
        }

        public int NumFolders()
        {
            if (this.mFolders == null)
	            return 0;
	
            else
                return this.mFolders.Length;
        }

        /// <summary>
        /// Returns null rather than throwing when nothing is cached or the index falls outside 0 to
        /// NumFolders()-1; GetFile follows the same rule.
        /// </summary>
        public Vault6WebServices.VaultDocumentService.Folder GetFolder(int iIndex)
        {
            if (this.mFolders != null && 0 <= iIndex && iIndex < this.mFolders.Length)
                return this.mFolders[iIndex];
            else
                return null;
        }

        public int NumFiles()
        {
            if (this.mFiles == null)
	            return 0;

            return this.mFiles.Length;
        }
        public Vault6WebServices.VaultDocumentService.File GetFile(int iIndex)
        {
            if (this.mFiles != null && 0 <= iIndex && iIndex < mFiles.Length)
                return this.mFiles[iIndex];
            else
                return null;
        }
        public Vault6WebServices.VaultDocumentService.Folder GetRoot()
        {
            return this.mRootFolder;
        }

        public Vault6WebServices.VaultDocumentService.Folder GetParent()
        {
            return this.mParentFolder;
        }

        /// <summary>
        /// Asks the shared document service for the vault root folder; on failure the HRESULT is
        /// stored in VaultStatus and null is returned, so a null result plus
        /// GetLastExceptionErrorCode tells the caller what went wrong.
        /// </summary>
        public static Vault6WebServices.VaultDocumentService.Folder GetVaultRoot()
        {
            Vault6WebServices.VaultDocumentService.DocumentService docSvc =
                    GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetDocumentService();
            try
            {
                return docSvc.GetFolderRoot();
            }
            catch (Exception ex)
            {
                GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetVaultStatus().SendExceptionMessage(ex, false);
            }

            return null;
        }

        /// <summary>
        /// A null path returns null without a service call; otherwise the path goes to the document
        /// service as given, and an exception stores its HRESULT and returns null.
        /// </summary>
        public static Vault6WebServices.VaultDocumentService.Folder GetFolderByPath(string strPath)
        {
            if (strPath == null)
	            return null;
            else
            {
                Vault6WebServices.VaultDocumentService.DocumentService docSvc =
                    GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetDocumentService();
                try
                {
                    return docSvc.GetFolderByPath(strPath);
                }
                catch (Exception ex)
                {
		            GALVEFENProviderWrapper.GetGALVEFENProviderWrapper().GetVaultStatus().SendExceptionMessage(ex, false);
                }
            }

            return null;
        }

        public void ReleaseResources()
        {
            System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Process-wide list of VaultFolder objects in which a handle is the list index. Deleting a
    /// handle nulls its slot instead of removing it, so the other handles keep their positions;
    /// DeleteAll empties the list and numbering starts again at 0.
    /// </summary>
    public class VaultFolderList
    {
        // singleton instance
        private static VaultFolderList mVFL = null;

        private System.Collections.ArrayList mFolders;

        public static VaultFolderList GetVaultFolderList()
        {
            if (mVFL == null)
                mVFL = new VaultFolderList();

            return VaultFolderList.mVFL;
        }

        public VaultFolderList()
        {
            this.mFolders = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Appends an empty VaultFolder and returns its index as the handle: on an empty list the
        /// first call returns 0 and the next 1, and slots cleared by DeleteVaultFolder are not
        /// reused.
        /// </summary>
        public int NewVaultFolder()
        {
            VaultFolder newFolder = new VaultFolder();
            
            if (newFolder != null)
            {
	            mFolders.Add( newFolder );
	            return mFolders.Count - 1;
            }

            return -1;
        }

        /// <summary>
        /// Returns null both for an out-of-range index and for a slot cleared by DeleteVaultFolder,
        /// so callers must check the result.
        /// </summary>
        public VaultFolder GetVaultFolder(int iIndex)
        {
            if (0 <= iIndex && iIndex < this.mFolders.Count)
	            return (VaultFolder)this.mFolders[iIndex];
            else
                return null;
        }

        /// <summary>
        /// Replaces the folder in an existing slot; an index outside the list is ignored, so this
        /// cannot grow the list.
        /// </summary>
        public void SetVaultFolder(int iIndex, VaultFolder folder)
        {
            if (0 <= iIndex && iIndex < this.mFolders.Count)
              this.mFolders[iIndex] = folder;
        }

        public void DeleteVaultFolder(int iIndex)
        {
            if (0 <= iIndex && iIndex < this.mFolders.Count)
	            this.mFolders[iIndex] = null;
        }

        public void DeleteAll()
        {
            this.mFolders.Clear();
        }

        public void ReleaseResources()
        {
            System.GC.SuppressFinalize(this);
        }
    } // class VaultFolderList

    /// <summary>
    /// Encrypts and decrypts with DES using the static key and IV below, so text encrypted here
    /// decrypts only with the same byte arrays; the provider's defaults apply, CBC mode with PKCS7
    /// padding.
    /// </summary>
    public class Security
    {
        private static byte[] key = { 0x11, 0x22, 0x33, 0x44, 0x55, 0x66, 0x77, 0x88 };
        private static byte[] IV =  { 0x88, 0x77, 0x66, 0x55, 0x44, 0x33, 0x22, 0x11 };

        /// <summary>
        /// Reverses Encrypt(string): Base64 text to cipher bytes, DES-decrypted, then read as
        /// UTF-16 little-endian text. Invalid Base64 throws FormatException, and bytes not made
        /// with this key and IV usually fail the padding check with a CryptographicException.
        /// </summary>
        public static string Decrypt(string data) 
        {
            byte[] buffer = Decrypt(Convert.FromBase64String(data));
            return new System.Text.UnicodeEncoding().GetString(buffer);
        }

        public static byte[] Decrypt(byte[] encryptedBytes)
        {
            System.Security.Cryptography.DESCryptoServiceProvider cryptoDES = new System.Security.Cryptography.DESCryptoServiceProvider();

            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

            System.Security.Cryptography.CryptoStream cryptStream = 
                new System.Security.Cryptography.CryptoStream(memoryStream, cryptoDES.CreateDecryptor(key, IV),
                System.Security.Cryptography.CryptoStreamMode.Write);

            // FlushFinalBlock processes the last block and strips its padding; without it the
            // final bytes would never reach memoryStream.
            cryptStream.Write(encryptedBytes, 0, encryptedBytes.Length);
            cryptStream.FlushFinalBlock();

            return memoryStream.ToArray();
        }
        #region Encrypt Methods

        /// <summary>
        /// Encodes the string as UTF-16 little-endian, encrypts it and returns Base64: a
        /// five-character string is 10 bytes, padded to 16, giving 24 Base64 characters, while an
        /// eight-character string is 16 bytes, gains a whole padding block to 24 bytes and gives 32
        /// characters.
        /// </summary>
        public static string Encrypt(string data)
        {
            byte[] buffer = Encrypt(new System.Text.UnicodeEncoding().GetBytes(data));

            return Convert.ToBase64String(buffer, 0, buffer.Length);
        }

        public static byte[] Encrypt(byte[] dataToEncrypt)
        {
            System.Security.Cryptography.DESCryptoServiceProvider cryptoDES = new System.Security.Cryptography.DESCryptoServiceProvider();

            System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();

            System.Security.Cryptography.CryptoStream cryptStream = new System.Security.Cryptography.CryptoStream(memoryStream, cryptoDES.CreateEncryptor(key, IV),
                System.Security.Cryptography.CryptoStreamMode.Write);
            cryptStream.Write(dataToEncrypt, 0, dataToEncrypt.Length);
            // Writes the padded final block before the buffer is read; input whose length is
            // already a multiple of 8 still gains a full 8-byte block.
            cryptStream.FlushFinalBlock();

            return memoryStream.ToArray();
        }
        #endregion
    }
} // namespace WelnoVik

namespace std
{
	[NativeCppClass]
	[MiscellaneousBits(64)]
	[DebugInfoInPDB]
	internal struct NativeValueHolder
	{
		[SpecialName]
		public unsafe static void Assign(NativeValueHolder* target, NativeValueHolder* source)
		{
		}
	}
}

// class myIComparerFiles
internal class myIComparerFiles : System.Collections.IComparer
{
    /// <summary>
    /// Orders File objects by Name with culture-sensitive, case-sensitive String.Compare; a null
    /// Name sorts before any other name, and an argument that is not a File throws
    /// InvalidCastException.
    /// </summary>
    public virtual int Compare(object x, object y)
    {
        return String.Compare(((Vault6WebServices.VaultDocumentService.File)x).Name, ((Vault6WebServices.VaultDocumentService.File)y).Name);

    }
}

// class myIComparerFolders
internal class myIComparerFolders : System.Collections.IComparer
{
    /// <summary>
    /// Same ordering for Folder objects by Name; BuildCache uses it on the child folder array.
    /// </summary>
    public virtual int Compare(object x, object y)
    {
        return String.Compare(((Vault6WebServices.VaultDocumentService.Folder)x).Name, ((Vault6WebServices.VaultDocumentService.Folder)y).Name);
    }
}

/// <summary>
/// Empty opaque type, used only as the target of the native pointer that VaultStatus keeps.
/// </summary>
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
public struct IATSClientAccess
{
}

/// <summary>
/// Empty opaque type for a native module handle; only pointers to it appear, as returned by
/// VaultMarshal.GetHINSTANCE.
/// </summary>
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
public struct HINSTANCE__
{
}

/// <summary>
/// StructLayout Size fixes each of these records at the byte count in its name, 35 here, even
/// though the single field is 8 bytes wide, so sizeof, copies and pointer steps all use the full
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord35
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord36
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord38
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord39
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord43
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord46
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord50
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord51
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord52
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord20A
{
	private int mData;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord28A
{
	private int mData;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord20B
{
	private int mData;
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord28B
{
	private int mData;
}

[StructLayout(LayoutKind.Sequential, Size = 60)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord60
{
	private int mData;
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
[MiscellaneousBits(65)]
[DebugInfoInPDB]
internal struct NativeRecord12
{
	private int mData;
}

/// <summary>
/// Opaque fixed-size blocks for client, file, user and dialog records; as with GALVEFENProvider,
/// Size reserves the whole record, 184 bytes here, while the declared field only marks its start.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 184)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENClientInfo
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 120)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENExploreProviderParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENFileEntry
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENFileList
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 168)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENUserEntry
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct GALVEFENUserList
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikExploreDialogEntry
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 168)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikExploreDialogParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 144)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikFileHistoryEntry
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 96)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikHistoryDialogParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikOptionsDialogParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 144)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikProgressDialogParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 224)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikPropertyDialogParams
{
	private long mData;
}

[StructLayout(LayoutKind.Sequential, Size = 240)]
[NativeCppClass]
[MiscellaneousBits(64)]
[DebugInfoInPDB]
internal struct WelnoVikSigninDialogParams
{
	private long mData;
}
