/*
 * Wraps one DOM XmlAttribute as a LocalConfigNodeAttribute. Name and Value read and write the
 * wrapped attribute directly, so setting Value here changes the XmlDocument it belongs to, and
 * ParentNode returns the XmlConfigNode given at construction.
 */
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// XMl节点属性
    /// </summary>
    internal class XmlConfigAttribute : LocalConfigNodeAttribute
    {
        private XmlAttribute _xmlAttr;

        #region 构造方法

        /// <summary>
        /// 构造方法
        /// </summary>
        internal XmlConfigAttribute(XmlAttribute xmlAttr, XmlConfigNode parentNode)
        {
            _xmlAttr = xmlAttr;
            // The base class reads its parent through _parentNode, which returns this typed
            // property, so the base view and the typed view give the same node.
            ParentNode = parentNode;
        }
        #endregion

        #region 属性

        /// <summary>
        /// 获取属性名称
        /// </summary>
        public override string Name
        {
            get { return _xmlAttr.Name; }
        }

        /// <summary>
        /// 获取或设置属性值
        /// </summary>
        public override string Value
        {
            get { return _xmlAttr.Value; }
            set { _xmlAttr.Value = value; }
        }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        public new XmlConfigNode ParentNode { get; private set; }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected override LocalConfigNode _parentNode
        {
            get { return this.ParentNode; }
        }
        #endregion
    }
}
