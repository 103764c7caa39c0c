namespace eBlog.Common
{
    #region OperateType
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OperateType
    {
        /// <summary>
        /// 保存
        /// </summary>
        Save,
        /// <summary>
        /// 复制
        /// </summary>
        Copy,
        /// <summary>
        /// 删除
        /// </summary>
        Delete
    }
    #endregion
}
