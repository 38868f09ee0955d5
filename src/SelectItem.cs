using System;

namespace ZenviNo
{
    /// <summary>
    /// 筛选条件
    /// </summary>
    [Serializable]    
    internal struct SelectItem
    {
        /// <summary>
        /// 筛选类型，属性Item_SelectItem的值
        /// </summary>
        internal string SelectType;

        /// <summary>
        /// 面积上限值
        /// </summary>
        internal long AreaUpLimit;

        /// <summary>
        /// 面积下限值
        /// </summary>
        internal long AreaDownLimit;
    }
}
