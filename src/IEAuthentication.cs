using System.Runtime.InteropServices;

namespace CloudAuthentication
{
    /// <summary>
    /// 事件源接口（无事件）
    /// </summary>
    [ComVisible(true)]
    [Guid("0783771D-5637-478D-BF97-10AE8629F5AF")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IEAuthentication
    {
    }
}
