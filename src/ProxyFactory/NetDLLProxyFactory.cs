/*
 * Hands out instances through the shared CompositionContainer exposed by DLLLoaderCache.Current,
 * so every factory draws on the same set of loaded types.
 */
using System;

namespace EVDANO.Common.ProxyFactory
{
    /// <summary>
    /// .net dll的加载器代理工厂
    /// </summary>
    public class NetDLLProxyFactory : IProxyFactory, IDisposable
    {
       
        /// <summary>
        /// 构造器
        /// </summary>
        public NetDLLProxyFactory()
        {
            
        }

        /// <summary>
        /// 依据泛型的类型名（命名空间+类型名）返回对应的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>返回的实例对象</returns>
        public T CreateProxy<T>()
        {
          // Takes the first exported type that lists T as a contract type, whatever its contract
          // name.
          var result=  DLLLoaderCache.Current.CompositionContainer.GetExportedValue<T>();
            // Unlike the other members, a missing export is an error here rather than a default
            // value.
            if (result == null)
            {
                throw new Exception(string.Format("找不到用ExportAttribute标记并且实现接口{0}的类型", typeof(T).FullName));
            }
            return result;


        }

        /// <summary>
        /// 依据泛型的类型名（命名空间+类型名）返回对应的实例
        /// </summary>
        /// <typeparam name="T">类型</typeparam>
        /// <returns>返回的实例对象</returns>
        public T GetInstarce<T>()
        {
            // Matches T by full name among all loaded types, exported or not, and returns
            // default(T) when none matches.
            return DLLLoaderCache.Current.CompositionContainer.GetInstarce<T>();

        }

        public T GetInterfaceInstarce<T>()
        {
            // Returns an instance of the first concrete loaded type that implements interface T,
            // or default(T) if there is none.
            return DLLLoaderCache.Current.CompositionContainer.GetInterfaceInstarce<T>();
        }


        public object Invoke(string method, params object[] pars)
        {
           
            return null;

        }

        /// <summary>
        /// 依据类型名（命名空间+类型名）返回对应的实例
        /// </summary>
        /// <param name="typeFullName">类型全名</param>
        /// <returns>返回的实例对象</returns>
        public object GetInstarce(string typeFullName)
        {
            return DLLLoaderCache.Current.CompositionContainer.GetInstarce(typeFullName);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
           
        }
    }
}
