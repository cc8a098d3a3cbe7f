namespace EVDANO.Common.Log
{
    /// <summary>
    /// 模块信息
    /// </summary>
    internal class LogModuleInfo
    {
        /// <summary>
        /// 程序集路径
        /// </summary>
        public string AssemblyPath { get; set; }

        /// <summary>
        /// 模块名称
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// 方法名称
        /// </summary>
        public string MethodName { get; set; }
        
        /// <summary>
        /// 行号
        /// </summary>
        public int LineNo { get; set; }

        /// <summary>
        /// Returns the type's full name. None of the property values appear in the text.
        /// </summary>
        public override string ToString()
        {
            return base.ToString();
        }

    }
}
