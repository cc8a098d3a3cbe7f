/*
 * Contract for a disposable factory that creates typed proxies and invokes methods by name.
 */
using System;

namespace EVDANO.Common.ProxyFactory
{
    public interface IProxyFactory : IDisposable
    {
        T CreateProxy<T>();

        object Invoke(string method, params object[] pars);
    }
}
