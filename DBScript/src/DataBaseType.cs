namespace DBScript
{
    #region DataBaseType
    /// <summary>
    /// 数据库类型
    /// </summary>
    public enum DataBaseType
    {
        /// <summary>
        /// SqlServer2005及以上
        /// </summary>
        MsSQL,
        /// <summary>
        /// SqlServer2000
        /// </summary>
        MsSQL2k,
        /// <summary>
        /// MySQL
        /// </summary>
        MySQL,
        /// <summary>
        /// SQLite
        /// </summary>
        SQLite
    }
    #endregion
}
