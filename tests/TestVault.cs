using System;
using System.IO;

// The wrapper and its document service are one per process, and the service reads VAULT_DIR when it
// is made: every test that goes through the wrapper touches TestVault.Dir first, so the vault below
// is made once, before that.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class TestVault
{
    public static readonly string Dir = Make();

    static string Make()
    {
        string strDir = Path.Combine(Path.GetTempPath(), "welnovik-tests-" + Guid.NewGuid().ToString("N"));

        // Folders are made out of name order, and a dot-prefixed one is added, so the listing's
        // sorting and its skipping of that folder are both checked.
        Directory.CreateDirectory(Path.Combine(strDir, "Beta"));
        Directory.CreateDirectory(Path.Combine(strDir, ".Cloaked"));
        Directory.CreateDirectory(Path.Combine(strDir, "Alpha"));
        File.WriteAllText(Path.Combine(strDir, "b.dwg"), "b");
        File.WriteAllText(Path.Combine(strDir, "a.dwg"), "a");
        File.WriteAllText(Path.Combine(strDir, "Alpha", "part.ipt"), "part");
        // Set only after the contents exist, since the service reads it when it is made.
        Environment.SetEnvironmentVariable("VAULT_DIR", strDir);
        return strDir;
    }
}
