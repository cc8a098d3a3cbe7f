using System.Collections;

namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// 接口---属性集合
    /// </summary>
    public abstract class LocalConfigNodeAttributeCollection : IEnumerable
    {
        #region 属性

        /// <summary>
        /// 把arrtibute当成一个集合来处理
        /// </summary>
        /// <param name="i">下标</param>
        /// <returns>返回对应的结果</returns>
        public LocalConfigNodeAttribute this[int i]
        {
            // Both indexers forward to GetNode. What happens on a bad index or an unknown name is
            // decided by the subclass.
            get { return GetNode(i); }
        }

        /// <summary>
        /// 把attribute当成一个集合来处理
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public LocalConfigNodeAttribute this[string name]
        {
            // Name matching rules, including case, are set by the subclass's GetNode.
            get { return GetNode(name); }
        }

        /// <summary>
        /// attribut集合中的LocalConfigNodeAttribute元素个数
        /// </summary>
        public abstract int Count { get; }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        public LocalConfigNode ParentNode
        {
            // Reads through the abstract getter, so a typed ParentNode in a subclass and this base
            // view return the same node.
            get { return _parentNode; }
        }
        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected abstract LocalConfigNode _parentNode { get; }
        #endregion

        #region IEnumerable 成员

        /// <summary>
        /// 获取可用于循环 attribut集合项的迭代器
        /// </summary>
        /// <returns>IEnumerator 对象</returns>
        public abstract IEnumerator GetEnumerator();

        #endregion

        #region 方法
        /// <summary>
        /// 依据节点下标<paramref name="i"/>返回节点.
        /// </summary>
        /// <param name="i">节点下标</param>
        /// <returns>节点</returns>
        protected abstract LocalConfigNodeAttribute GetNode(int i);

        /// <summary>
        /// 依据节点名称<paramref name="name"/>返回节点.
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <returns>节点</returns>
        protected abstract LocalConfigNodeAttribute GetNode(string name);
        #endregion
    }
}
