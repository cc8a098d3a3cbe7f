/*
 * Creates service proxies for interface types in one of two modes and loads the mode and addresses
 * from an XML configuration file. All state is static, so LoadConfig must run before CreateProxy
 * for the file's mode to take effect. Until then the default web-service mode applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using EVDANO.Common.MEF;
using EVDANO.Common.ProxyFactory;

namespace EVDANO.Common.RMI
{
    /// <summary>
    /// RMI远程接口管理类
    /// </summary>
    public class RMIManager
    {
        private RMIManager()
        {

        }

        /// <summary>
        /// 代理接口模式
        /// </summary>
        public static String ProxyMode = "WSMode";

        /// <summary>
        /// 代理接口地址
        /// </summary>
        public static string InterfaceAddress { get; set; }

        /// <summary>
        /// WS服务地址
        /// </summary>
        public static string ServerAddress { get; set; }

        /// <summary>
        /// 最近代理更新时间
        /// </summary>
        public static DateTime? LastCreateProxyTime { get; set; }

        internal static RMIServerCollection Servers = new RMIServerCollection();

        public static List<string> IgnoreUpdateProxyTimeContractList = new List<string>();


        /// <summary>
        /// 创建WS代理事件
        /// </summary>
        public static event CreateWSProxyEventHandler CreateWSProxyEvent;

        /// <summary>
        /// 创建WS代理事件使用的委托声明
        /// </summary>
        /// <param name="interfaceFullName"></param>
        /// <returns></returns>
        public delegate object CreateWSProxyEventHandler(string interfaceFullName);

        /// <summary>
        /// 创建指定类型的代理对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T CreateProxy<T>() where T : IDisposable
        {
            // Contracts whose full type name appears in IgnoreUpdateProxyTimeContractList leave
            // LastCreateProxyTime unchanged.
            if (!IgnoreUpdateProxyTimeContractList.Contains(typeof(T).FullName))
            {
                LastCreateProxyTime = DateTime.Now;
            }


            T t = default(T);

            object wsProxy = null;


            // Mode names must match exactly, including case, and any other value throws.
            switch (ProxyMode)
            {
                case "WSMode":
                    // The event supplies the proxy, keyed by the interface's full name. With no
                    // subscriber or a null result, default(T) is returned, and a result that is
                    // not T makes the cast throw InvalidCastException. With several subscribers,
                    // only the last one's return value is used.
                    if (CreateWSProxyEvent != null)
                    {
                        wsProxy = CreateWSProxyEvent(typeof(T).FullName);
                        if (wsProxy != null)
                        {
                            t = (T)wsProxy;
                        }
                    }
                    break;
                case "DllMode":
                    var factory = new NetDLLProxyFactory();
                    t = factory.CreateProxy<T>();
                    break;
                default:
                    throw new Exception("不支持的代理模式：" + ProxyMode);
            }


            return t;
        }

        public static void LoadConfig(string filePath)
        {
            Servers.Clear();

            string fullPath = new FileInfo(filePath).FullName;

            XmlDocument xdoc = new XmlDocument();
            xdoc.Load(fullPath);

            // The RMI element may sit anywhere in the document. It and its ProxyMode and Server
            // children are required, since a missing one leaves a null node and throws
            // NullReferenceException.
            XmlNode rootNode = xdoc.SelectSingleNode("//RMI");
            //ProxyMode
            XmlNode proxyModeNode = rootNode.SelectSingleNode("ProxyMode");
            // Mode and InterfaceAddress are optional, and when absent the previous static values
            // stay in place.
            if (proxyModeNode.Attributes["Mode"] != null)
            {
                ProxyMode = proxyModeNode.Attributes["Mode"].Value;
            }

            if (proxyModeNode.Attributes["InterfaceAddress"] != null)
            {
                InterfaceAddress = proxyModeNode.Attributes["InterfaceAddress"].Value;
            }

            ServerAddress = rootNode.SelectSingleNode("Server").Attributes["Address"].Value;
        }
    }
}
