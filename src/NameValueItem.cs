namespace EVDANO.Common
{
    /// <summary>
    /// 常用的存储名值对
    /// </summary>
    public class NameValueItem
    {
        /// <summary>
        /// The value comes first and the name second. Both are set only here.
        /// </summary>
        public NameValueItem(object value, string name)
        {
            Name = name;
            Value = value;
        }
        /// <summary>
        /// 显示的名称
        /// </summary>
        public string Name
        {
            get;
            private set;
        }

        /// <summary>
        /// 存储的实际值
        /// </summary>
        public object Value
        {
            get;
            private set;
        }

        /// <summary>
        /// 显示的文本说明
        /// </summary>
        public string Description { get; set; }//描述

        /// <summary>
        /// 可选的值的别名缩写
        /// </summary>
        public string AliasCode { get; set; }//别名缩写
        public string SpellCode { get; set; }//拼音码
        public string WBCode { get; set; }//五笔码
    }
}
