namespace SolroRa.Interfaces
{
    /// <summary>
    /// 更新进度条类型
    /// </summary>
    public enum EnumUpdateProgressType
    {
        /// <summary>
        /// 更新最大进度
        /// </summary>
        EnumMaximumUpdate  = 0,
        /// <summary>
        /// 更新当前进度
        /// </summary>
        EnumValueUpdate = 1
    }
}
