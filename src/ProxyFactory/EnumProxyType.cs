/*
 * Names the two proxy kinds, WebService and NetDLL.
 */
namespace EVDANO.Common.ProxyFactory
{
    public enum EnumProxyType
    {
        WebService, NetDLL
    }
}
