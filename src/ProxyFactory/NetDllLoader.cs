/*
 * Loads one .NET assembly into its own AppDomain and works with it through a NetDllInvokeProxy
 * created inside that domain, so the assembly can be released by unloading the domain. The
 * constructor creates the domain and the proxy and loads the file. Invoke, GetType and GetTypes
 * forward to the proxy. Unload or Dispose tears the domain down, after which the loader cannot be
 * used.
 */
using System;

namespace EVDANO.Common.ProxyFactory
{
    /// <summary>
    /// .net dll的加载器类
    /// </summary>
    public class NetDllLoader : IDisposable
    {
        NetDllInvokeProxy Invoker ;

        AppDomain appDomain;

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="dllFullPath">.net dll的完整路径</param>
        public NetDllLoader(string dllFullPath)
        {
            // 新的AppDomain从本库所在目录查找EVDANO.Common
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = System.IO.Path.GetDirectoryName(typeof(NetDllLoader).Assembly.Location) };
            appDomain = AppDomain.CreateDomain("NetDllLoader_" + dllFullPath, null, setup);
            // The proxy is created from the full names of its own assembly and type, so the new
            // domain loads that assembly from the ApplicationBase set above and creates the object
            // there.
            Invoker = (NetDllInvokeProxy)appDomain.CreateInstanceAndUnwrap(typeof(NetDllInvokeProxy).Assembly.FullName, typeof(NetDllInvokeProxy).FullName);
            // The file is loaded in the constructor, so the methods below need no separate setup
            // call.
            Invoker.Load(dllFullPath);
        }

        /// <summary>
        /// 调用相应方法
        /// </summary>
        /// <param name="fullClassName">完整的类型名</param>
        /// <param name="methodName">方法名</param>
        /// <param name="inputArgs">输入参数</param>
        /// <returns>返回执行方法得到的值</returns>
        public object Invoke(string fullClassName, string methodName, object[] inputArgs)
        {
            return Invoker.Invoke(fullClassName, methodName, inputArgs);
        }

        /// <summary>
        /// 依据<paramref name="fullClassName"/>获取类型
        /// </summary>
        /// <param name="fullClassName">类型的全称（如命名空间.类型）</param>
        /// <returns>对应类型的类型说明</returns>
        public Type GetType(string fullClassName)
        {
            return Invoker.GetInvokeType(fullClassName);
        }

        /// <summary>
        /// 获取加载器中的所有类型集合
        /// </summary>
        /// <returns>类型的集合</returns>
        public Type[] GetTypes()
        {
            return Invoker.GetTypes();
        }

        /// <summary>
        /// 卸载加载器
        /// </summary>
        public void Unload()
        {
            //把整个AppDomain卸载掉，则加载进来的程序集、对象也全被释放掉了。  
            AppDomain.Unload(appDomain);
            //AppDomain.Unload方法执行完以后，AppDomain对象并没有消失，
            //它里面有个属性IsFinalizingForUnload()会返回true，代表调用了Unload方法；
            //可以把AppDomain设为null来销毁。  
            if (Invoker != null)
            {
                // With the proxy dropped, later calls to Invoke, GetType or GetTypes throw
                // NullReferenceException.
                Invoker = null;
            }
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            Unload();
        }
    }
}
