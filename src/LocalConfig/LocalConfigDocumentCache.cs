using System;
using System.Collections.Generic;
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    //内部用的
    internal class LocalConfigDocumentCache
    {
        #region panel模式代码

        private static object padlock = new object();

        private static LocalConfigDocumentCache _instance = null;

        public static LocalConfigDocumentCache Current
        {
            get
            {
                // Double-checked: the outer test skips the lock once the instance exists. The
                // inner test stops two threads that both passed the outer test from each creating
                // an instance.
                if (_instance == null)//允许外面实例化本类的话是否必须这个判断（只要有实例化就要线程独占访问必须这个条件）
                {
                    lock (padlock)//先判断，同时避免每每的线程独占访问耗时更新
                    {
                        if (_instance == null)//只对没有的实例化，其他的直接返回
                        {
                            _instance = new LocalConfigDocumentCache();
                        }
                    }
                }
                return _instance;
            }
        }

        #endregion
       
        #region 属性

        /// <summary>
        /// 缓存
        /// </summary>
        Dictionary<string, XmlDocument> Cache;

        #endregion

        /// <summary>
        /// 构造方法
        /// </summary>
        private LocalConfigDocumentCache()
        {
            this.Cache = new Dictionary<string, XmlDocument>();
        }

        /// <summary>
        /// 缓存的索引
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="doc"></param>
        public void Put(string filePath, XmlDocument doc)
        {
            // Keys are lower-cased, so paths that differ only in case share one entry. The
            // dictionary is read and written under its lock only.
            lock (this.Cache)
            {
                if (!this.Cache.ContainsKey(filePath.ToLower()))
                {
                    this.Cache.Add(filePath.ToLower(), doc);
                }
                else
                {
                    // An existing entry is replaced, so the most recent document put for a path
                    // wins.
                    this.Cache[filePath.ToLower()] = doc;
                }
            }
        }

        /// <summary>
        /// 缓存的索引
        /// </summary>
        /// <param name="filePath"></param>   
        public XmlDocument Get(string filePath)
        {
            XmlDocument result = null;
            // Returns null for a path that was never put. The lookup is also lower-cased.
            lock (this.Cache)
            {
                this.Cache.TryGetValue(filePath.ToLower(), out result);
            }
            return result;
        }
    }
}
