namespace EVDANO.Common.Log
{
    /// <summary>
    /// 写日志
    /// </summary>
    internal class WriteFileInfo
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="fileName">写日志的文件名</param>
        /// <param name="info">获取模块信息</param>
        /// <param name="title">标题</param>
        /// <param name="text">内容</param>
        public WriteFileInfo(string fileName, LogModuleInfo info, string title, string text)
        {
            FileName = fileName;
            MInfo = info;
            Title = title;
            Text = text;
            // The template flag is on by default; clear it after construction for plain text. All
            // arguments are stored as given, with no null checks.
            UseTemplate = true;
        }
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 调用者信息
        /// </summary>
        public LogModuleInfo MInfo { get; set; }
        /// <summary>
        /// 文本标题
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 文本内容
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// 是否使用模板
        /// </summary>
        public bool UseTemplate { get; set; }


    }
}
