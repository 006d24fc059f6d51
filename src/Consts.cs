/*
 * Holds public string constants for the CloudAuthentication namespace: three RSA-labelled strings
 * and a set of return-code identifiers. DES3 and HttpApiCaller do not read them. DES3 raises its
 * BusinessException with bare code strings rather than these fields. Every member is const, so its
 * literal value is copied into each assembly that references it when that assembly is compiled. A
 * changed value therefore reaches another assembly only after that assembly is rebuilt.
 */
namespace CloudAuthentication
{
    /// <summary>
    /// The class has only const members and no instance state, so callers reach its fields through
    /// the type name, for example Consts.RSA_E; creating an instance gains nothing.
    /// </summary>
    public class Consts
    {
        #region RSA相关
        /// <summary>
        /// The three RSA strings are public consts, so their literal text is embedded in, and
        /// readable from, every assembly compiled against this one.
        /// </summary>
        public const string RSA_M = "<RSA_PRIVATE_KEY_PLACEHOLDER>";
        /// <summary>
        /// This text is in the Base64 character set and ends in '=' padding, and RSA_E below is
        /// also Base64 characters; changing a character or the length breaks any Base64 decoding of
        /// them.
        /// </summary>
        public const string RSA_P = "toQ2oaARJ7MUs8jb1mvp4/0Bdb9guLn4tvGdFEbA7pvWvmJCd+xvR/8WL0dK2rG+YmWlHhIN1rIVNjHrsEbSGYuJ7tzJ2xhgo5B5qe8qC+v1mAepBtCCKhvVNmKjUhpE1FEziTvK6dpzrwNwIuAeIkGza4OpuBlC+kTQdOj38WU=";
        public const string RSA_E = "AQAB";
        #endregion

        #region 返回码 提示信息
        /// <summary>
        /// Each return-code constant holds a value identical to its own name:
        /// SysManage_Authentication_CIA_20119 equals "SysManage_Authentication_CIA_20119". A new
        /// code is added by copying the name into the value, and the compiler does not catch a typo
        /// between the two.
        /// </summary>
        public const string SysManage_Authentication_CIA_20119 = "SysManage_Authentication_CIA_20119";
        public const string SysManage_Authentication_CIA_20129 = "SysManage_Authentication_CIA_20129";
        public const string SysManage_Authentication_CIA_25003 = "SysManage_Authentication_CIA_25003";
        public const string SysManage_Authentication_CIA_25004 = "SysManage_Authentication_CIA_25004";
        public const string SysManage_Authentication_CIA_25019 = "SysManage_Authentication_CIA_25019";
        public const string SysManage_Authentication_CIA_25020 = "SysManage_Authentication_CIA_25020";
        public const string SysManage_Authentication_CIA_25021 = "SysManage_Authentication_CIA_25021";
        public const string SysManage_Authentication_CIA_25032 = "SysManage_Authentication_CIA_25032";
        /// <summary>
        /// Numbers within a group are neither ascending nor contiguous; 20024 follows 25032. Search
        /// the whole group before adding a number: a repeated field name fails to compile, but a
        /// repeated value does not.
        /// </summary>
        public const string SysManage_Authentication_CIA_20024 = "SysManage_Authentication_CIA_20024";
        /// <summary>
        /// Both the CIA group and the Cloud group end with a 90000 code; only their prefixes keep
        /// the two values distinct.
        /// </summary>
        public const string SysManage_Authentication_CIA_90000 = "SysManage_Authentication_CIA_90000";

        /// <summary>
        /// The Cloud codes fall into 01, 04, 05 and 90000 bands. The 01 band skips numbers, for
        /// example 01006 to 01008 and 01010 to 01013, so the next free number is not simply one
        /// past the last.
        /// </summary>
        public const string SysManage_Authentication_Cloud_01001 = "SysManage_Authentication_Cloud_01001";
        public const string SysManage_Authentication_Cloud_01002 = "SysManage_Authentication_Cloud_01002";
        public const string SysManage_Authentication_Cloud_01003 = "SysManage_Authentication_Cloud_01003";
        public const string SysManage_Authentication_Cloud_01004 = "SysManage_Authentication_Cloud_01004";
        public const string SysManage_Authentication_Cloud_01005 = "SysManage_Authentication_Cloud_01005";
        public const string SysManage_Authentication_Cloud_01009 = "SysManage_Authentication_Cloud_01009";
        public const string SysManage_Authentication_Cloud_01014 = "SysManage_Authentication_Cloud_01014";
        public const string SysManage_Authentication_Cloud_01015 = "SysManage_Authentication_Cloud_01015";
        public const string SysManage_Authentication_Cloud_01016 = "SysManage_Authentication_Cloud_01016";
        public const string SysManage_Authentication_Cloud_01017 = "SysManage_Authentication_Cloud_01017";
        public const string SysManage_Authentication_Cloud_01018 = "SysManage_Authentication_Cloud_01018";
        public const string SysManage_Authentication_Cloud_01019 = "SysManage_Authentication_Cloud_01019";
        public const string SysManage_Authentication_Cloud_01020 = "SysManage_Authentication_Cloud_01020";
        public const string SysManage_Authentication_Cloud_01022 = "SysManage_Authentication_Cloud_01022";
        public const string SysManage_Authentication_Cloud_01028 = "SysManage_Authentication_Cloud_01028";
        public const string SysManage_Authentication_Cloud_01030 = "SysManage_Authentication_Cloud_01030";

        public const string SysManage_Authentication_Cloud_04001 = "SysManage_Authentication_Cloud_04001";
        public const string SysManage_Authentication_Cloud_04005 = "SysManage_Authentication_Cloud_04005";
        public const string SysManage_Authentication_Cloud_04009 = "SysManage_Authentication_Cloud_04009";
        public const string SysManage_Authentication_Cloud_05001 = "SysManage_Authentication_Cloud_05001";
        public const string SysManage_Authentication_Cloud_05002 = "SysManage_Authentication_Cloud_05002";
        public const string SysManage_Authentication_Cloud_90000 = "SysManage_Authentication_Cloud_90000";

        /// <summary>
        /// The suffix 01001 recurs in the Cloud, Authentication, PosAuthentication and
        /// MBAuthentication groups. Only the prefix tells them apart, so compare whole strings,
        /// never the numeric tail alone.
        /// </summary>
        public const string SysManage_Authentication_01001 = "SysManage_Authentication_01001";
        public const string SysManage_Authentication_01002 = "SysManage_Authentication_01002";
        public const string SysManage_Authentication_01003 = "SysManage_Authentication_01003";
        public const string SysManage_Authentication_01004 = "SysManage_Authentication_01004";
        public const string SysManage_Authentication_01005 = "SysManage_Authentication_01005";
        public const string SysManage_Authentication_01006 = "SysManage_Authentication_01006";
        public const string SysManage_Authentication_01007 = "SysManage_Authentication_01007";
        public const string SysManage_Authentication_01008 = "SysManage_Authentication_01008";
        public const string SysManage_Authentication_01009 = "SysManage_Authentication_01009";
        public const string SysManage_Authentication_01010 = "SysManage_Authentication_01010";
        public const string SysManage_Authentication_01011 = "SysManage_Authentication_01011";
        public const string SysManage_Authentication_01012 = "SysManage_Authentication_01012";
        public const string SysManage_Authentication_01013 = "SysManage_Authentication_01013";
        public const string SysManage_Authentication_01014 = "SysManage_Authentication_01014";
        public const string SysManage_Authentication_01015 = "SysManage_Authentication_01015";
        public const string SysManage_Authentication_01016 = "SysManage_Authentication_01016";
        public const string SysManage_Authentication_01017 = "SysManage_Authentication_01017";
        public const string SysManage_Authentication_01018 = "SysManage_Authentication_01018";
        public const string SysManage_Authentication_01019 = "SysManage_Authentication_01019";
        /// <summary>
        /// 01026 breaks the otherwise consecutive run from 01001 to 01019.
        /// </summary>
        public const string SysManage_Authentication_01026 = "SysManage_Authentication_01026";

        /// <summary>
        /// The PosAuthentication codes run consecutively from 01001 to 01005, and the
        /// MBAuthentication codes below run from 01001 to 01006.
        /// </summary>
        public const string SysManage_PosAuthentication_01001 = "SysManage_PosAuthentication_01001";
        public const string SysManage_PosAuthentication_01002 = "SysManage_PosAuthentication_01002";
        public const string SysManage_PosAuthentication_01003 = "SysManage_PosAuthentication_01003";
        public const string SysManage_PosAuthentication_01004 = "SysManage_PosAuthentication_01004";
        public const string SysManage_PosAuthentication_01005 = "SysManage_PosAuthentication_01005";

        public const string SysManage_MBAuthentication_01001 = "SysManage_MBAuthentication_01001";
        public const string SysManage_MBAuthentication_01002 = "SysManage_MBAuthentication_01002";
        public const string SysManage_MBAuthentication_01003 = "SysManage_MBAuthentication_01003";
        public const string SysManage_MBAuthentication_01004 = "SysManage_MBAuthentication_01004";
        public const string SysManage_MBAuthentication_01005 = "SysManage_MBAuthentication_01005";
        public const string SysManage_MBAuthentication_01006 = "SysManage_MBAuthentication_01006";

        /// <summary>
        /// Unlike the groups above, these names drop the SysManage_ prefix while their values keep
        /// it: BizSrv_00001 holds "SysManage_BizSrv_00001". Code that derives a value from a name
        /// here must add that prefix.
        /// </summary>
        public const string BizSrv_00001 = "SysManage_BizSrv_00001";
        public const string BizSrv_00002 = "SysManage_BizSrv_00002";
        public const string BizSrv_00003 = "SysManage_BizSrv_00003";
        public const string BizSrv_00004 = "SysManage_BizSrv_00004";
        public const string BizSrv_00009 = "SysManage_BizSrv_00009";
        public const string BizSrv_00010 = "SysManage_BizSrv_00010";
        public const string BizSrv_00011 = "SysManage_BizSrv_00011";

	    #endregion
    }
}
