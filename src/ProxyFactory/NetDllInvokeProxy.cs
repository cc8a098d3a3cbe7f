using System;
using System.Reflection;

namespace EVDANO.Common.ProxyFactory
{
    /// <summary>
    /// 在独立AppDomain中加载.net dll并调用其中方法的代理
    /// </summary>
    public class NetDllInvokeProxy : MarshalByRefObject
    {
        /// <summary>
        /// 加载到本AppDomain中的程序集
        /// </summary>
        Assembly assembly;

        /// <summary>
        /// 代理与加载器同生命周期，直到AppDomain被卸载
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// 在代理所在的AppDomain中加载dll
        /// </summary>
        /// <param name="dllFullPath">.net dll的完整路径</param>
        public void Load(string dllFullPath)
        {
            assembly = Assembly.LoadFrom(dllFullPath);
        }

        /// <summary>
        /// 调用相应方法，非静态方法在新建的实例上调用
        /// </summary>
        /// <param name="fullClassName">完整的类型名</param>
        /// <param name="methodName">方法名</param>
        /// <param name="inputArgs">输入参数</param>
        /// <returns>返回执行方法得到的值</returns>
        public object Invoke(string fullClassName, string methodName, object[] inputArgs)
        {
            Type type = assembly.GetType(fullClassName, true);
            MethodInfo method = type.GetMethod(methodName);
            object instance = method.IsStatic ? null : Activator.CreateInstance(type);
            return method.Invoke(instance, inputArgs);
        }

        /// <summary>
        /// 依据<paramref name="fullClassName"/>获取类型
        /// </summary>
        public Type GetInvokeType(string fullClassName)
        {
            return assembly.GetType(fullClassName);
        }

        /// <summary>
        /// 获取程序集中的所有类型
        /// </summary>
        public Type[] GetTypes()
        {
            return assembly.GetTypes();
        }
    }
}
