namespace SolroRa.Interfaces
{
    /// <summary>
    /// 切图是更新的进度条的类型
    /// </summary>
    public enum EnumUpdateSnapProcessType
    {
        /// <summary>
        /// 更新切图进度的最大值
        /// </summary>
        UpdateSnapCount = 0,
        /// <summary>
        /// 更新切图进度当前值
        /// </summary>
        UpdateSnapIndex = 1
    }
}
