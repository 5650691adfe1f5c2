/*
 * Returns the cache entry for a file that exists, and makes a new one only when bCreate is set.
 * The CRC-32 of the file's whole content is recomputed only when the file's modified date differs
 * from the one recorded, so an unchanged file is read once. Every entry it returns is marked
 * touched.
 */
using System.IO.Hashing;
using System.Runtime.InteropServices;

namespace WelnoVik
{
    public partial class ChecksumCache
    {
        protected ChecksumCacheEntry GetChecksumCache(string strFilename, [MarshalAs(UnmanagedType.U1)] bool bCreate)
        {
            if (!System.IO.File.Exists(strFilename))
                return null;

            ChecksumCacheEntry pCacheEntry = (ChecksumCacheEntry)this.mCache[strFilename];
            if (pCacheEntry == null)
            {
                if (!bCreate)
                    return null;

                pCacheEntry = new ChecksumCacheEntry();
                this.mCache[strFilename] = pCacheEntry;
            }

            long iModifiedDate = this.GetModifiedDate(strFilename);
            if (pCacheEntry.mChecksumModifiedDate != iModifiedDate)
            {
                // The unsigned CRC is cast to int, so values above int.MaxValue come back
                // negative.
                pCacheEntry.mChecksum = (int) Crc32.HashToUInt32(System.IO.File.ReadAllBytes(strFilename));
                pCacheEntry.mChecksumModifiedDate = iModifiedDate;
            }

            pCacheEntry.mTouched = true;
            return pCacheEntry;
        }
    }
}
