namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// 本地配置文件--接口节点
    /// </summary>
    public abstract class LocalConfigNode
    {
        #region 属性

        /// <summary>
        /// 节点的名称
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// 节点的值
        /// </summary>
        public abstract string Value { get; set; }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        public LocalConfigNode Parent
        {
            // Public members read through protected abstract getters. Subclasses can then expose
            // stronger-typed versions with new, and base references still reach the same objects.
            get { return _parent; }
        }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected abstract LocalConfigNode _parent { get; }

        /// <summary>
        /// 子节点的引用
        /// </summary>
        public LocalConfigNodeList ChildNodes
        {
            get { return _childNodes; }
        }

        /// <summary>
        /// 子节点的引用
        /// </summary>
        protected abstract LocalConfigNodeList _childNodes { get; }
        /// <summary>
        /// attribute集合的引用
        /// </summary>
        public LocalConfigNodeAttributeCollection Attributes
        {
            get { return _attributes; }
        }

        /// <summary>
        /// attribute集合的引用
        /// </summary>
        protected abstract LocalConfigNodeAttributeCollection _attributes { get; }

        #endregion

        public override string ToString()
        {
            // The node name is used as the display text, for example in lists and debuggers.
            return Name;
        }
    }
}
