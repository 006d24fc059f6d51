namespace CloudAuthentication
{
    /// <summary>
    /// 向云端提交的产品信息数据类型
    /// </summary>
    public enum CspToCloudProductInfoDataPost
    {
        /// <summary>
        /// 恢复授权
        /// </summary>
        CspToCloudProductRestoreLicense
    }
}
