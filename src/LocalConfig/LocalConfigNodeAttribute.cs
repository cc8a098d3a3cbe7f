namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// 接口--属性
    /// </summary>
    public abstract class LocalConfigNodeAttribute
    {
        #region 属性
        /// <summary>
        /// 属性名称
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// 属性值
        /// </summary>
        public abstract string Value { get; set; }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        public LocalConfigNode ParentNode
        {
            // Reads through the abstract getter, so subclasses that hide ParentNode with a typed
            // version still answer here.
            get { return _parentNode; }
        }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected abstract LocalConfigNode _parentNode { get; }
        #endregion

        public override string ToString()
        {
            // The attribute name is used as the display text.
            return Name;
        }
    }
}
