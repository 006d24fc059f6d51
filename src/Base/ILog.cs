namespace CloudAuthentication.Base
{
    /// <summary>
    /// 日志接口
    /// </summary>
    public interface ILog
    {
    }
}
