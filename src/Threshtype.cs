using System;

namespace ZenviNo
{
	/// <summary>
	/// 阈值类型
	/// </summary>
    [Serializable]
	internal enum Threshtype
	{
		/// <summary>
		/// 阈值处理后的值 = 阈值 ,避免了二值化阈值处理的反复调整。
		/// </summary>
		threshold,

		/// <summary>
		/// 阈值处理后的值为黑色或白色，对处理后的二值化图像进行处理能够简化处理。
		/// </summary>
		BinaryThreshold,
	
	}
}
