/*
 * Tests the jobs of AuthenticationService and its helpers that run without a network server:
 * Config and its paths, RSA and triple-DES encryption, JSON parsing, and saving and reading the
 * licence file. Most tests start with Host.Configure, which gives them a new temp folder, because
 * Constants.BaseFilePath, License.LicenseFilePath and License.Instance are static and shared by
 * every test. The licence tests change License.LicenseFilePath and the in-memory licence directly,
 * so one test's data can reach the next unless a test resets it.
 */
using CloudAuthentication.Base;
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace CloudAuthentication.Tests
{
    public class LocalJobTests
    {
        private readonly IAuthentication service = new AuthenticationService();

        [Fact]
        public void Config_SetsThePaths_AndKeepsTheLogFolderForAMissingOne()
        {
            string folder = Host.Configure(service);
            Assert.Equal(folder, Constants.BaseFilePath);
            Assert.Equal(Path.Combine(folder, "license.dat"), License.LicenseFilePath);

            // The log folder named here does not exist, so Config still answers "true" but leaves
            // BaseFilePath at the folder set before.
            string reply = service.Config("", License.LicenseFilePath, Path.Combine(folder, "missing"));
            Assert.Equal("true", JSONParser.Dynamic(reply).result);
            Assert.Equal(folder, Constants.BaseFilePath);
        }

        [Fact]
        public void RsaEncrypt_GivesOneBlockUnderTheKey_AndEncryptByPublicKeyDecryptsWithThePrivateKey()
        {
            // RSA output is always as long as the key's modulus, so 128 bytes means one block
            // under a 1024-bit key, even for input with a space and an ampersand.
            Assert.Equal(128, Convert.FromBase64String(service.RsaEncrypt("a b&c")).Length);

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(1024))
            {
                RSAParameters key = rsa.ExportParameters(false);
                byte[] data = Encoding.UTF8.GetBytes("challenge");
                // Decrypt with false uses PKCS#1 v1.5 padding, so this passes only if
                // EncryptByPublicKey, given just the modulus and exponent, pads the same way.
                Assert.Equal(data, rsa.Decrypt(RSA.EncryptByPublicKey(data, key.Modulus, key.Exponent), false));
            }
        }

        [Fact]
        public void EncryptionAlgorithmService_RoundTrips_AndRejectsAWrongKeyLength()
        {
            EncryptionAlgorithmService des3 = new EncryptionAlgorithmService();
            // The key is 16 bytes (7, 14, … 112), the two-key length triple DES accepts; the
            // 5-byte key below is refused with code 01001.
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)(i * 7)).ToArray();
            byte[] data = Encoding.UTF8.GetBytes("licence content");

            byte[] encrypted = des3.EncryptByDES3(data, key);
            Assert.NotEqual(data, encrypted);
            Assert.Equal(data, des3.DecryptByDES3(encrypted, key));

            BusinessException ex = Assert.Throws<BusinessException>(() => des3.EncryptByDES3(data, new byte[5]));
            Assert.Equal("01001", ex.ErrorCode);
        }

        [Fact]
        public void Jobs_WithNoLicenceFile_ReportNoLicence()
        {
            // The new folder has no license.dat, so each job reports the missing licence in its
            // own form: an empty string, the codes 01004 or 01017, or "false".
            Host.Configure(service);

            Assert.Equal("", service.GetAuthentication());
            Assert.Equal("01004", Host.ErrorCode(service.StartVerify()));
            Assert.Equal("false", service.InitVerify());
            Assert.Equal("false", service.IsTDog2());
            Assert.Equal("01017", Host.ErrorCode(service.Unbind("user", "password", "CARD-1")));
        }

        [Fact]
        public void JSONParser_ReadsNestedAndAbsentMembers_AndGivesTheTextBack()
        {
            dynamic reply = JSONParser.Dynamic("{\"result\":false,\"error\":{\"code\":\"1009\"},\"items\":[{\"id\":2}]}");

            Assert.Equal("1009", (string)reply.error.code);
            Assert.Equal(2, (int)reply.items[0].id);
            Assert.Null(reply.license);
            Assert.False(reply.result == true);
            // ToString gives back the parsed text exactly, in the same member order.
            Assert.Equal("{\"result\":false,\"error\":{\"code\":\"1009\"},\"items\":[{\"id\":2}]}", reply.ToString());
        }

        [Fact]
        public void License_SaveAndRead_RoundTripAClearedLicence()
        {
            string folder = Host.Configure(service);
            string cleared = License.LicenseFilePath;
            // Saving with empty content and an error code writes a cleared licence whose file
            // keeps an "errorcode=" line.
            License.Instance.Save(string.Empty, "CDKEY=1", "SysManage_Authentication_01009");
            License.LicenseFilePath = Path.Combine(folder, "other.dat");
            // A second licence under another path overwrites the in-memory values, so the Read
            // below must take CDKey and the error code from the first file.
            License.Instance.Save("e30=", "OTHER");

            License.LicenseFilePath = cleared;
            License.Instance.Read();

            Assert.Equal("", License.Instance.Content);
            Assert.Equal("CDKEY=1", License.Instance.CDKey);
            Assert.Equal("", License.Instance.CardNo);
            Assert.Contains("errorcode=SysManage_Authentication_01009", File.ReadAllLines(cleared));
        }

        [Fact]
        public void License_CardNoAndTDog_ComeFromTheContent_AndAnErrorCodeVoidsTDog()
        {
            Host.Configure(service);
            string content = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"cardNo\":\"CARD-1\",\"activationCode\":\"ACT-1\",\"tDog\":true}"));
            try
            {
                License.Instance.Save(content, "CDKEY-1");
                Assert.Equal("CARD-1", License.Instance.CardNo);
                Assert.Equal("ACT-1", License.Instance.ActivationCode);
                // The answer here is "True" with a capital letter, unlike the lowercase "false"
                // given when no licence file exists.
                Assert.Equal("True", service.IsTDog2());

                License.Instance.Save(content, "CDKEY-1", "SysManage_Authentication_01016");
                Assert.Equal("False", service.IsTDog2());
            }
            finally
            {
                // Clears the shared License.Instance so the tDog licence saved above does not
                // carry into later tests.
                License.Instance.Save(string.Empty, string.Empty);
            }
        }
    }
}
