/*
 * Converts between the ErrorIcon severity enum and a one-byte level, so a severity can be stored
 * or sent as a number and read back. The scale runs Information 0, Warning 1, Error 2 and
 * FatalError 3. It also holds the fixed message text for an expired session.
 */
using System;
namespace CloudAuthentication.Base
{
    /// <summary>
    /// 错误编号类型库
    /// </summary>
    [Serializable()]
    public  class ErrorLibary
    {
        /// <summary>
        /// Session失效错误
        /// </summary>
        public static string SessionErrorInfo = "长时间未操作，请重新登录!";
        /// <summary>
        /// 获取错误严重级别
        /// </summary>
        /// <param name="ei"></param>
        /// <returns></returns>
        public static byte GetErrorIconValue(ErrorIcon ei)
        {
            // Higher numbers mean more severe. Information → 0 and FatalError → 3, so
            // GetErrorIconEnumValue(GetErrorIconValue(x)) gives back x for all four listed
            // members.
            switch (ei)
            {
                case ErrorIcon.Error:
                    {
                        return 2;
                    }
                case ErrorIcon.FatalError:
                    {
                        return 3;
                    }
                case ErrorIcon.Warning:
                    {
                        return 1;
                    }
                case ErrorIcon.Information:
                    {
                        return 0;
                    }
                // An unlisted enum value is treated as Error and gets level 2.
                default:
                    {
                        return 2;
                    }
            }
        }

        /// <summary>
        /// 由严重级别获取错误图标
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static ErrorIcon GetErrorIconEnumValue(byte value)
        {
            // Inverse of GetErrorIconValue: any value not listed maps to Error.
            switch (value)
            {
                case 0:
                    return ErrorIcon.Information;
                case 1:
                    return ErrorIcon.Warning;
                case 3:
                    return ErrorIcon.FatalError;
                // Level 2 falls through to here, and so does any byte above 3, for example 7.
                default:
                    return ErrorIcon.Error;
            }
        }
    }
}
