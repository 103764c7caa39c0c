namespace DBScript
{
    #region QueryType
    /// <summary>
    /// 查询类型
    /// </summary>
    public enum QueryType
    {
        /// <summary>
        /// 读取
        /// </summary>
        Read,
        /// <summary>
        /// 新增
        /// </summary>
        Create,
        /// <summary>
        /// 修改
        /// </summary>
        Update,
        /// <summary>
        /// 删除
        /// </summary>
        Delete,
        /// <summary>
        /// 事务
        /// </summary>
        Transaction,
        /// <summary>
        /// 其他
        /// </summary>
        Other
    }
    #endregion
}
