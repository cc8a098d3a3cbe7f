/*
 * Wraps one DOM XmlNode as a LocalConfigNode and builds the wrapper tree beneath it. The
 * constructor creates an attribute collection and a child list, and the child list constructs an
 * XmlConfigNode for every DOM child, so wrapping one node wraps its whole subtree at once. The
 * typed Parent, Attributes and ChildNodes properties hide the base ones, and the protected
 * overrides return them, so base-typed callers see the same objects.
 */
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// XML节点
    /// </summary>
    internal class XmlConfigNode : LocalConfigNode
    {
        #region 字段
        private XmlNode _xmlNode;
        private XmlDocument _xmldoc;
        #endregion

        #region 构造方法

        /// <summary>
        /// XmlConfigNode初始化方法
        /// </summary>
        public XmlConfigNode(XmlNode xmlNode, XmlDocument xmldoc, XmlConfigNode parent)
        {
            _xmlNode = xmlNode;
            _xmldoc = xmldoc;
            this.Parent = parent;
            //构造attribute集合
            this.Attributes = new XmlConfigNodeAttributeCollection(xmlNode, xmldoc, this);
            // Passing this makes every wrapped child report this node as its Parent.
            ChildNodes = new XmlConfigNodeList(xmlNode, xmldoc, this);
        }

        #endregion

        #region 属性
        /// <summary>
        /// 节点的名称
        /// </summary>
        public override string Name
        {
            get { return _xmlNode.Name; }
        }

        /// <summary>
        /// 节点的值
        /// </summary>
        public override string Value
        {
            get
            {
                // Only text nodes carry a value here. An element returns null even when it has
                // text children, which are reached through ChildNodes instead.
                if (_xmlNode is XmlText)
                {
                    return (_xmlNode as XmlText).Value;
                }
                return null;
            }
            set
            {
                // On any node that is not XmlText, the assignment is dropped without an error.
                if (_xmlNode is XmlText)
                {
                    (_xmlNode as XmlText).Value = value;
                }
            }
        }

        /// <summary>
        /// attribute集合引用
        /// </summary>
        public new XmlConfigNodeAttributeCollection Attributes { get; private set; }


        /// <summary>
        /// attribute集合的引用
        /// </summary>
        protected override LocalConfigNodeAttributeCollection _attributes
        {
            get { return this.Attributes; }
        }

        /// <summary>
        /// 子节点引用
        /// </summary>
        public new XmlConfigNodeList ChildNodes { get; private set; }


        /// <summary>
        /// 子节点的引用
        /// </summary>
        protected override LocalConfigNodeList _childNodes
        {
            get { return this.ChildNodes; }
        }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        public new XmlConfigNode Parent { get; private set; }

        /// <summary>
        /// 父节点的引用
        /// </summary>
        protected override LocalConfigNode _parent
        {
            get { return this.Parent; }
        }
        #endregion
    }
}
