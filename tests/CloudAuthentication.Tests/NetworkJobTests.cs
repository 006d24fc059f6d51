/*
 * Tests the jobs that send HTTP requests, to a local StandInServer started once on the port of
 * CloudApiHelper.CloudUrl. After each call, a test reads what the server recorded about the last
 * request (LastRoute, LastFields and LastCookie) to check which route was reached, and in what
 * order, and which form fields were sent. Since these are static and tests run one at a time, they
 * describe the request the test just made. Several tests check that the card key reaches the
 * server encrypted, never as the plain value.
 */
using CloudAuthentication.Base;
using StandIn;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace CloudAuthentication.Tests
{
    /// <summary>
    /// Jobs that reach the sign-in service and the licence server, here the stand-in, which
    /// always refuses a licence with code 1009.
    /// </summary>
    public class NetworkJobTests
    {
        private readonly IAuthentication service = new AuthenticationService();

        /// <summary>
        /// A static constructor runs once, before the first test, so one server listens on the port
        /// CloudApiHelper.CloudUrl points to.
        /// </summary>
        static NetworkJobTests()
        {
            StandInServer.Start(new Uri(CloudApiHelper.CloudUrl).Port);
        }

        private string Activate(string password)
        {
            // All fifteen arguments are fixed except the password, which decides whether sign-in
            // succeeds.
            return service.Activate("user", password, "CARD-1", "CDKEY-1", "Company", "Address", "100000", "Contact", "13800000000", "Software", "10", "user@example.com", "Province", "City", "Area");
        }

        [Fact]
        public void Activate_SignsIn_AndSendsTheEncryptedCardKey()
        {
            string folder = Host.Configure(service);

            // The last route is activeProduct and ciaToken is filled, so sign-in came first and
            // its token was sent on; the cardCdKey field differs from "CDKEY-1", so the key went
            // encrypted, and no licence file is written after the refusal.
            Assert.Equal("1009", Host.ErrorCode(Activate("password")));
            Assert.EndsWith("/internal_api/v1/product/activeProduct", StandInServer.LastRoute);
            Assert.Equal("CARD-1", StandInServer.LastFields["cardNo"]);
            Assert.NotEmpty(StandInServer.LastFields["ciaToken"]);
            Assert.NotEmpty(StandInServer.LastFields["clientChallengeCode"]);
            Assert.NotEqual("CDKEY-1", StandInServer.LastFields["cardCdKey"]);
            Assert.Equal("Area", StandInServer.LastFields["area"]);
            Assert.False(File.Exists(Path.Combine(folder, "license.dat")));
        }

        [Fact]
        public void Activate_WithAnEmptyPassword_StopsAtSignIn()
        {
            Host.Configure(service);
            // An empty password fails at sign-in with 20129, and the last route is the sign-in
            // route, so no activation request was sent.
            Assert.Equal("20129", Host.ErrorCode(Activate("")));
            Assert.EndsWith("/internal_api/authentication", StandInServer.LastRoute);
        }

        [Fact]
        public void Update_ActivatesAgain()
        {
            Host.Configure(service);
            service.Update("user", "password", "CARD-2", "CDKEY-2", "", "", "", "", "", "", "", "", "", "", "");
            Assert.EndsWith("/internal_api/v1/product/activeProduct", StandInServer.LastRoute);
            Assert.Equal("CARD-2", StandInServer.LastFields["cardNo"]);
        }

        [Fact]
        public void QueryProductInfo_ReturnsTheRefusal()
        {
            // QueryProductInfo goes to productInfo without a sign-in, still sending the card key
            // encrypted.
            Assert.Equal("1009", Host.ErrorCode(service.QueryProductInfo("CARD-1", "CDKEY-1")));
            Assert.EndsWith("/internal_api/v1/product/productInfo", StandInServer.LastRoute);
            Assert.NotEqual("CDKEY-1", StandInServer.LastFields["cardCdKey"]);
        }

        [Fact]
        public void QueryProductInfoCspUser_SignsIn_AndReturnsTheRefusal()
        {
            Assert.Equal("1009", Host.ErrorCode(service.QueryProductInfoCspUser("user", "password")));
            Assert.EndsWith("/internal_api/v1/product/queryCiaProducts", StandInServer.LastRoute);
            Assert.NotEmpty(StandInServer.LastFields["ciaToken"]);
        }

        [Fact]
        public void StartVerify_OnAClearedLicence_SavesTheRefusalCode()
        {
            Host.Configure(service);
            // A cleared licence that still has a card key makes StartVerify post to verifyActive;
            // the refusal code is written into the licence file, while the caller gets 01004.
            License.Instance.Save(string.Empty, "CDKEY-1");

            Assert.Equal("01004", Host.ErrorCode(service.StartVerify()));
            Assert.EndsWith("/internal_api/v1/product/verifyActive", StandInServer.LastRoute);
            Assert.Contains("errorcode=SysManage_Authentication_01009", File.ReadAllLines(License.LicenseFilePath));
        }

        [Fact]
        public void SaveLicense_PostsTheLicenceEncryptedUnderTheGivenKey()
        {
            // The key is 16 bytes (5, 10, … 80) and is passed to SaveLicense as Base64.
            byte[] key = Enumerable.Range(1, 16).Select(i => (byte)(i * 5)).ToArray();

            Assert.Equal("1009", Host.ErrorCode(service.SaveLicense("{\"cardNo\":\"CARD-1\"}", Convert.ToBase64String(key), "token")));
            Assert.EndsWith("/internal_api/v1/product/cspToCloudProductInfo", StandInServer.LastRoute);
            Assert.Equal("CspToCloudProductRestoreLicense", StandInServer.LastFields["type"]);
            Assert.Equal("token", StandInServer.LastFields["ciaToken"]);
            // Decrypting encryptData with DES3 and the same key gives back the licence JSON, so it
            // was triple-DES-encrypted under the caller's key and Base64-encoded.
            Assert.Equal("{\"cardNo\":\"CARD-1\"}", Encoding.UTF8.GetString(DES3.Decrypt(Convert.FromBase64String(StandInServer.LastFields["encryptData"]), key)));
        }

        [Fact]
        public void CertificationFindByKey_GivesNothingForAnEmptyOrRefusedKey()
        {
            // LastRoute is reset so that a still-null route after the call proves an empty key
            // sends no request.
            StandInServer.LastRoute = null;
            Assert.Equal("", service.CertificationFindByKey(""));
            Assert.Null(StandInServer.LastRoute);

            // A key the server refuses also gives an empty string, but only after the findByKey
            // request.
            Assert.Equal("", service.CertificationFindByKey("DOG-1"));
            Assert.EndsWith("/special_api/v1/certification/findByKey", StandInServer.LastRoute);
            Assert.Equal("DOG-1", StandInServer.LastFields["key"]);
        }

        [Fact]
        public void Log_ReachesTheFolderThatConfigNamed_WithTheItemsOfVariables()
        {
            string log = Path.Combine(Host.Configure(service), "CloudAuthentication.log");
            service.CertificationFindByKey("DOG-2");

            // The refusal is logged with Variables: the request's URL, then the reply.
            string expected = CIAApiHelper.CIAUrl + "/special_api/v1/certification/findByKey, {\"result\":false";
            // The log line may appear after the call returns, so the test polls up to 50 times at
            // 100 ms, about five seconds, before its final assert.
            for (int i = 0; i < 50 && !(File.Exists(log) && File.ReadAllText(log).Contains(expected)); i++)
            {
                Thread.Sleep(100);
            }
            Assert.Contains(expected, File.ReadAllText(log));
        }

        [Fact]
        public void CloudUnbind_SignsIn_AndThrowsTheRefusal()
        {
            string outjson;
            // CloudApiHelper.Unbind throws the server's refusal code as a BusinessException
            // instead of returning it as JSON.
            BusinessException ex = Assert.Throws<BusinessException>(() => CloudApiHelper.Unbind("user", "password", "CARD-1", out outjson));
            Assert.Equal("1009", ex.ErrorCode);
            Assert.EndsWith("/internal_api/v1/product/removeProductCiaInfo", StandInServer.LastRoute);
            Assert.NotEmpty(StandInServer.LastFields["ciaToken"]);
        }

        [Fact]
        public void QuerySiteInfo_GetsFromTheCloud_WithTheSessionCookie_AndThrowsTheRefusal()
        {
            // An earlier request to the server is made first so that QuerySiteInfo has a session
            // cookie to send, which the last assert checks.
            service.QueryProductInfo("CARD-1", "CDKEY-1");
            string outjson;
            BusinessException ex = Assert.Throws<BusinessException>(() => CloudApiHelper.QuerySiteInfo("challenge", out outjson));
            Assert.Equal("1009", ex.ErrorCode);
            Assert.EndsWith("/internal_api/v1/product/querySiteInfo", StandInServer.LastRoute);
            Assert.Equal("challenge", StandInServer.LastFields["clientChallengeCode"]);
            Assert.StartsWith("session=", StandInServer.LastCookie);
        }
    }
}
