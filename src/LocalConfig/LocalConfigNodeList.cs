namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// 接口--子节点集合
    /// </summary>
    public abstract class LocalConfigNodeList
    {
        /// <summary>
        /// 依据节点下标<paramref name="i"/>返回节点.
        /// </summary>
        /// <param name="i">节点下标</param>
        /// <returns>节点</returns>
        protected abstract LocalConfigNode GetNode(int i);

        #region 属性
        /// <summary>
        /// 把List当成一个集合来处理
        /// </summary>
        /// <param name="i">下标索引</param>
        /// <returns>对应的节点</returns>
        public LocalConfigNode this[int i]
        {
            // There is only index access here; the list is not enumerable and has no name lookup,
            // so iterate with Count and this indexer.
            get { return GetNode(i); }
        }
        /// <summary>
        /// 父节点的引用
        /// </summary>
        public LocalConfigNode ParentNode
        {
            // Reads through the abstract getter, so a typed ParentNode in a subclass stays
            // reachable from the base type.
            get { return _parentNode; }
        }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected abstract LocalConfigNode _parentNode { get; }

        /// <summary>
        /// 子节点集合的节点数
        /// </summary>
        public abstract int Count { get; }
        #endregion
    }
}
