using System;

namespace EVDANO.Common
{
    /// <summary>
    /// 标准API返回值类。这是MIS系统所有API接口返回值的标准类型。
    /// </summary>
    [Serializable]
    public class CommonOperationResult
    {
        /// <summary>
        /// Gets or sets API 返回值。
        /// </summary>
        /// <remarks>
        /// 这是一种约定返回值。<br/>
        /// 0 = 出错<br/>
        /// 1 = 成功<br/>
        /// 2 = 警告<br />
        /// 3 = 用户取消
        /// </remarks>
        public int Result { get; set; }

        /// <summary>
        /// Gets or sets API 消息。
        /// </summary>
        /// <remarks>
        /// 提供与 API 操作结果相对应的错误信息。
        /// </remarks>
        public string Message { get; set; }

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The message is shown when set; otherwise the type name is returned.
            if (false == string.IsNullOrEmpty(this.Message))
                return this.Message;

            return base.ToString();
        }
    }
}
