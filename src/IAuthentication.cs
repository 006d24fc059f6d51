/*
 * The only contract COM callers see, and the one the host program invokes by reflection, picking
 * an overload by argument count. The fixed Guid identifies the interface to COM, and early-bound
 * COM clients reach methods by their position, so changing the Guid or reordering members breaks
 * those clients.
 */
using System.Runtime.InteropServices;

namespace CloudAuthentication
{
    /// <summary>
    /// 授权接口，COM调用方只能看到此接口
    /// </summary>
    [ComVisible(true)]
    [Guid("3AC078B4-9767-4F26-8E8E-9D13BE59F6EB")]
    public interface IAuthentication
    {
        string GetAuthentication();

        string Activate(string userName, string password, string cardNo, string cardCdKey, string companyName, string address, string postalcode, string contacts, string phone, string business, string enterpriseScale, string email, string province, string city, string area);

        string Config(string RC, string LicenseFilepath, string LogFilePath);

        string QueryProductInfo(string cardNo, string cdKey);

        string QueryProductInfoCspUser(string userName, string password);

        void Update(string userName, string password, string cardNo, string cardCdKey, string companyName, string address, string postalcode, string contacts, string phone, string business, string enterpriseScale, string email, string province, string city, string area);

        string StartVerify();

        string Unbind(string userName, string password, string cardNo);

        string SaveLicense(string LicenseContent, string challengeCodeSrc);

        /// <summary>
        /// COM has no overloads; type-library export gives this second SaveLicense a decorated name
        /// such as SaveLicense_2.
        /// </summary>
        string SaveLicense(string LicenseContent, string challengeCodeSrc, string acctoken);

        string CertificationFindByKey(string dogid);

        string RsaEncrypt(string data);

        string InitVerify();

        string IsTDog2();
    }
}
