using System;

namespace CloudAuthentication
{
    /// <summary>
    /// 调度器
    /// </summary>
    public class Dispatcher
    {
        /// <summary>
        /// 执行function，构造函数返回时function已执行完毕
        /// </summary>
        /// <param name="function"></param>
        public Dispatcher(Func<bool> function)
        {
            function();
        }
    }
}
