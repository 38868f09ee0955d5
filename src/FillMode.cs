using System;

namespace ZenviNo
{
    /// <summary>
    /// 填充模式
    /// </summary>
    [Serializable]
    internal enum FillMode
    {
        /// <summary>
        /// 只进行原图像填充
        /// </summary>
        Fill,

        /// <summary>
        /// 四周进行填充边距
        /// </summary>
        Margin
    }
}
