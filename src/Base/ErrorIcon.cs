/*
 * Severity of an error, from Information (0) up to FatalError (3).
 */
namespace CloudAuthentication.Base
{
    /// <summary>
    /// 错误严重级别
    /// </summary>
    public enum ErrorIcon
    {
        Information,
        Warning,
        Error,
        FatalError
    }
}
