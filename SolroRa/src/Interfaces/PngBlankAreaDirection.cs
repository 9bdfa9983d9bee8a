namespace SolroRa.Interfaces
{
    /// <summary>
    /// png切图空白区域边的方向
    /// </summary>
    public enum PngBlankAreaDirection
    {
        /// <summary>
        /// 左边
        /// </summary>
        BlankAreaDirectionLeft = 0,
        /// <summary>
        /// 右边
        /// </summary>
        BlankAreaDirectionRight = 1,
        /// <summary>
        /// 上边
        /// </summary>
        BlankAreaDirectionTop = 2,
        /// <summary>
        /// 下边
        /// </summary>
        BlankAreaDirectionBottom = 3,
    }
}
