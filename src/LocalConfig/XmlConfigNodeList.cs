/*
 * Holds XmlConfigNode wrappers for every DOM child of one node in document order, including text
 * and comment nodes as well as elements. Building the list recurses, because each child's
 * constructor builds that child's own list in turn, so constructing the root wrapper walks the
 * entire document.
 */
using System.Collections.Generic;
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// XML--子节点集合
    /// </summary>
    internal class XmlConfigNodeList : LocalConfigNodeList
    {
        private XmlNode _parentXmlNode;
        private XmlDocument _xmldoc;
        List<XmlConfigNode> innerList;
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="parentXmlNode">父节点</param>
        /// <param name="xmlDoc">xml对象引用</param>
        /// <param name="parentConfigNode"></param>
        public XmlConfigNodeList(XmlNode parentXmlNode, XmlDocument xmlDoc, XmlConfigNode parentConfigNode)
        {
            this._parentXmlNode = parentXmlNode;
            this._xmldoc = xmlDoc;
            this.ParentNode = parentConfigNode;
            innerList = new List<XmlConfigNode>();
            foreach (var item in parentXmlNode.ChildNodes)
            {
                // The wrapper handed in by the owning node becomes the Parent of every child.
                XmlConfigNode configNode = new XmlConfigNode(item as XmlNode, xmlDoc, parentConfigNode);
                innerList.Add(configNode);
            }
        }

        /// <summary>
        /// 子节点集合的节点数
        /// </summary>
        public override int Count
        {
            // Count is read from the DOM node on each call, while the indexer reads innerList,
            // which is built in the constructor.
            get { return _parentXmlNode.ChildNodes.Count; }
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

        /// <summary>
        /// 把List当成一个集合来处理
        /// </summary>
        /// <param name="i">下标索引</param>
        /// <returns>对应的节点</returns>
        public new XmlConfigNode this[int i]
        {
            // An index outside the list throws ArgumentOutOfRangeException. GetNode below routes
            // base-typed indexing here.
            get { return innerList[i]; }
        }

        /// <summary>
        /// 依据节点下标<paramref name="i"/>返回节点.
        /// </summary>
        /// <param name="i">节点下标</param>
        /// <returns>节点</returns>
        protected override LocalConfigNode GetNode(int i)
        {
            return this[i];
        }

    }
}
