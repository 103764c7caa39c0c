/*
 * Subclasses MsSQLProvider and swaps in MsSQL2kQuery as its query builder, both at construction
 * and on every reset.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.OracleClient;

namespace DBScript
{
    #region MsSQL2kProvider
    /// <summary>
    /// 跨多个SqlServer2000数据源的适配器,直接基于MsSQLProvider,只要处理翻页的时候采取特定的sql写法
    /// </summary>
    public class MsSQL2kProvider : MsSQLProvider
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dsConfig">数据连接配置表</param>
        /// <param name="distributed">是否分布式</param>
        /// <param name="rw_separate">是否读写分离</param>
        public MsSQL2kProvider(DBScriptConfig dsConfig, bool distributed, bool rw_separate)
            : base(dsConfig, distributed, rw_separate)
        {
            // Runs after the base constructor has finished, so it replaces whatever builder the
            // base set.
            this.QueryBuilder = new MsSQL2kQuery(); //实例化查询生产类
        }

        #region 重置所有值
        /// <summary>
        /// 重置所有值
        /// </summary>
        protected override void ReSet()
        {
            // This override re-creates MsSQL2kQuery together with a fresh parameter list and an
            // empty query string, so the 2000-style builder stays in place across resets.
            this.QueryBuilder = new MsSQL2kQuery(); //实例化查询生产类
            this.Params = new List<DBParam>(); //实例化参数类
            this.QueryStr = "";
        }
        #endregion
    }
    #endregion
}
