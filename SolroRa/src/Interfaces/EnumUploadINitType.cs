namespace SolroRa.Interfaces
{
    /// <summary>
    /// 上传过程中初始化的段类型
    /// </summary>
    public enum EnumUploadINitType
    {
        /// <summary>
        /// 上传过程中，起始阶段
        /// </summary>
        EnumBasicInit = 0,
        /// <summary>
        /// 上传过程中，终止阶段
        /// </summary>
        EnumTerminalInit = 1,
        /// <summary>
        /// 上传最后的结尾阶段
        /// </summary>
        EnumFinishInit = 2
    }
}
