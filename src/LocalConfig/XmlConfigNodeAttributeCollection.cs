/*
 * Holds XmlConfigAttribute wrappers for the attributes of one DOM node and exposes them by index
 * or by name. The list is filled once in the constructor, so Count, the indexers and enumeration
 * reflect the attributes present at that time. The protected GetNode overrides feed the base
 * indexers, so a base-typed caller and a typed caller reach the same wrappers.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace EVDANO.Common.LocalConfig
{
    /// <summary>
    /// XMl 节点--属性集合
    /// </summary>
    internal class XmlConfigNodeAttributeCollection : LocalConfigNodeAttributeCollection
    {
        private XmlNode _parentXmlNode;
        private XmlDocument _xmldoc;
        List<XmlConfigAttribute> innerList;

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="parentXmlNode">父节点</param>
        /// <param name="xmlDoc">root</param>
        public XmlConfigNodeAttributeCollection(XmlNode parentXmlNode, XmlDocument xmlDoc, XmlConfigNode parentConfigNode)
        {
            this._parentXmlNode = parentXmlNode;
            this._xmldoc = xmlDoc;
            this.ParentNode = parentConfigNode;
            innerList = new List<XmlConfigAttribute>();
            // XmlNode.Attributes is null for nodes other than elements, such as text or comment
            // nodes, so those nodes get an empty collection.
            if (_parentXmlNode.Attributes != null)
            {
                foreach (var item in _parentXmlNode.Attributes)
                {
                    // Each wrapper points at the owning XmlConfigNode, not at this collection.
                    XmlConfigAttribute configAttr = new XmlConfigAttribute(item as XmlAttribute, ParentNode);
                    innerList.Add(configAttr);
                }
            }

        }
        #endregion

        #region 实现接口方法
        public override IEnumerator GetEnumerator()
        {
            return this.innerList.GetEnumerator();
        }

        #endregion


        public override int Count
        {
            get { return innerList.Count; }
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
            get { return ParentNode; }
        }

        /// <summary>
        /// 把arrtibute当成一个集合来处理
        /// </summary>
        /// <param name="i">下标</param>
        /// <returns>对应的属性</returns>
        public new XmlConfigAttribute this[int i]
        {
            // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
            get { return innerList[i]; }
        }

        /// <summary>
        /// 依据节点下标<paramref name="i"/>返回节点.
        /// </summary>
        /// <param name="i">节点下标</param>
        /// <returns>节点</returns>
        protected override LocalConfigNodeAttribute GetNode(int i)
        {
            return this[i];
        }

        /// <summary>
        /// 把attribute当成一个集合来处理
        /// </summary>
        /// <param name="name">名称</param>
        /// <returns>对应的属性</returns>
        public new XmlConfigAttribute this[string name]
        {
            get
            {
                foreach (XmlConfigAttribute item in innerList)
                {
                    // Names match without regard to case, and the first match in list order wins,
                    // so looking up "Key" finds an attribute written as key="...". With no match
                    // the result is null, and a null name throws.
                    if (item.Name.ToLower() == name.ToLower())
                    {
                        return item;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// 依据节点名称<paramref name="name"/>返回节点.
        /// </summary>
        /// <param name="name">节点名称</param>
        /// <returns>节点</returns>
        protected override LocalConfigNodeAttribute GetNode(string name)
        {
            return this[name];
        }
    }
}
