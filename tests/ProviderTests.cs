/*
 * Tests that the provider wrapper is one object per process and hands out the same service,
 * manager, workspace, status and checksum parts on every call. They also check that the module
 * handle is found once and kept, and that Security.Decrypt reverses Encrypt.
 */
using WelnoVik;
using Xunit;

public class ProviderTests
{
    [Fact]
    public unsafe void WrapperIsOnePerProcessAndMakesEachPartOnce()
    {
        // Touching TestVault.Dir first makes the temporary vault and sets VAULT_DIR before the
        // wrapper can make its document service.
        Assert.NotNull(TestVault.Dir);
        GALVEFENProviderWrapper wrapper = GALVEFENProviderWrapper.GetGALVEFENProviderWrapper();

        Assert.Same(wrapper, GALVEFENProviderWrapper.GetGALVEFENProviderWrapper());
        Assert.True(wrapper.Unmanaged() != null);
        Assert.Same(wrapper.GetDocumentService(), wrapper.GetDocumentService());
        Assert.Same(wrapper.GetSecurityService(), wrapper.GetSecurityService());
        Assert.Same(wrapper.GetVaultManager(), wrapper.GetVaultManager());
        Assert.Same(wrapper.GetVaultWorkspace(), wrapper.GetVaultWorkspace());
        Assert.Same(wrapper.GetVaultStatus(), wrapper.GetVaultStatus());
        Assert.Same(wrapper.GetChecksumCache(), wrapper.GetChecksumCache());
    }

    [Fact]
    public unsafe void ModuleHandleIsFoundOnceAndKept()
    {
        HINSTANCE__* hInstance = VaultMarshal.GetHINSTANCE();

        Assert.True(hInstance != null);
        Assert.True(hInstance == VaultMarshal.GetHINSTANCE());
    }

    [Fact]
    public void EncryptedPasswordDecryptsToItself()
    {
        string strCipher = Security.Encrypt("s3cret pässword");

        Assert.NotEqual("s3cret pässword", strCipher);
        Assert.Equal("s3cret pässword", Security.Decrypt(strCipher));
    }
}
