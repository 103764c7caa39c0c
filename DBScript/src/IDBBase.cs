using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace DBScript
{
    #region IDBBase
    /// <summary>
    /// 数据库操作接口,由ProviderBase实现,DBFactory返回
    /// </summary>
    public interface IDBBase
    {
        #region 连接
        /// <summary>
        /// 数据库连接初始化
        /// </summary>
        string GetConnName(QueryType qty);
        /// <summary>
        /// 获取数据库连接
        /// </summary>
        DBConfigNode GetDBConfig(QueryType qty);
        /// <summary>
        /// 连接切换
        /// </summary>
        bool SwitchConnect(string CName);
        /// <summary>
        /// 切换结束
        /// </summary>
        bool SwitchEnd();
        #endregion

        #region 增删改
        /// <summary>
        /// 添加数据model,返回主键
        /// </summary>
        int Add<T>(T model) where T : DBModel, new();
        /// <summary>
        /// 删除-主键
        /// </summary>
        int Delete<T>(int id) where T : DBModel, new();
        /// <summary>
        /// 删除-主键
        /// </summary>
        int Delete<T>(long id) where T : DBModel, new();
        /// <summary>
        /// 删除
        /// </summary>
        int Delete();
        /// <summary>
        /// 删除
        /// </summary>
        int Delete<T>() where T : DBModel, new();
        /// <summary>
        /// 修改数据model
        /// </summary>
        bool Update<T>(T model) where T : DBModel, new();
        /// <summary>
        /// 更新字段
        /// </summary>
        IDBBase UpdateFields(string fields);
        /// <summary>
        /// 更新字段
        /// </summary>
        bool Update();
        #endregion

        #region 设置查询条件
        /// <summary>
        /// 设置查询的表名和主键
        /// </summary>
        IDBBase From<T>() where T : DBModel, new();
        /// <summary>
        /// 设置查询的表
        /// </summary>
        IDBBase From(string table);
        /// <summary>
        /// 设置查询的表和主键
        /// </summary>
        IDBBase From(string table, string pkey);
        /// <summary>
        /// 设置SQL语句
        /// </summary>
        IDBBase SetSQL(string sql);
        /// <summary>
        /// 设置SQL构造对象
        /// </summary>
        IDBBase SetQuery(QueryBase query);
        /// <summary>
        /// 设置Where条件
        /// </summary>
        IDBBase Where(string where);
        /// <summary>
        /// 设置Columns
        /// </summary>
        IDBBase Select(string columns);
        /// <summary>
        /// 设置排序条件
        /// </summary>
        IDBBase OrderBy(string orderby);
        /// <summary>
        /// 设置分组条件
        /// </summary>
        IDBBase GroupBy(string groupby);
        /// <summary>
        /// 设置分组查询条件
        /// </summary>
        IDBBase Having(string having);
        /// <summary>
        /// 设置分页条件
        /// </summary>
        IDBBase Page(int index, int size);
        /// <summary>
        /// 设置分页首条数据
        /// </summary>
        IDBBase LimitFirst(int first);
        /// <summary>
        /// 设置分页长度
        /// </summary>
        IDBBase LimitLengh(int lengh);
        /// <summary>
        /// 设置自定义参数-string
        /// </summary>
        IDBBase SetString(string name, string value);
        /// <summary>
        /// 设置自定义参数-int
        /// </summary>
        IDBBase SetInt(string name, int value);
        /// <summary>
        /// 设置自定义参数
        /// </summary>
        IDBBase SetParam(DBParam pm);
        /// <summary>
        /// 设置自定义参数-list
        /// </summary>
        IDBBase SetListParams(List<DBParam> listPm);
        #endregion

        #region 查询
        /// <summary>
        /// 查询最大值
        /// </summary>
        int MaxInt(string key);
        /// <summary>
        /// 查询数量
        /// </summary>
        int GetCount();
        /// <summary>
        /// 查询启用-int
        /// </summary>
        int GetInt();
        /// <summary>
        /// 查询启用-string
        /// </summary>
        string GetString();
        /// <summary>
        /// 查询启用-data
        /// </summary>
        List<object[]> GetListObjects();
        /// <summary>
        /// 是否存在-主键
        /// </summary>
        bool Exists(int id);
        /// <summary>
        /// 是否存在-主键
        /// </summary>
        bool Exists(long id);
        /// <summary>
        /// 是否存在
        /// </summary>
        bool Exists();
        /// <summary>
        /// 获取数据Model-主键
        /// </summary>
        T GetModel<T>(int id) where T : DBModel, new();
        /// <summary>
        /// 获取数据Model-主键
        /// </summary>
        T GetModel<T>(long id) where T : DBModel, new();
        /// <summary>
        /// 获取数据Model
        /// </summary>
        T GetModel<T>() where T : DBModel, new();
        /// <summary>
        /// 获取Model
        /// </summary>
        T GetModel<T>(IDataReader dr) where T : DBModel, new();
        /// <summary>
        /// 获取Model
        /// </summary>
        T GetModel<T>(DataRow dataRow) where T : DBModel, new();
        /// <summary>
        /// 查询数据
        /// </summary>
        List<T> GetList<T>() where T : DBModel, new();
        /// <summary>
        /// 查询数据和总数:[0]为List,[1]为总数
        /// </summary>
        ArrayList GetListAndCount<T>() where T : DBModel, new();
        /// <summary>
        /// 数据转换
        /// </summary>
        List<T> GetList<T>(IDataReader dr) where T : DBModel, new();
        /// <summary>
        /// 数据转换
        /// </summary>
        List<T> GetList<T>(DataTable dt) where T : DBModel, new();
        /// <summary>
        /// 查询启动-IDataReader
        /// </summary>
        IDataReader GetReader();
        /// <summary>
        /// 设置查询的表名和主键,查询启动-IDataReader
        /// </summary>
        IDataReader GetReader<T>() where T : DBModel, new();
        #endregion

        #region 事务
        /// <summary>
        /// 事务开启
        /// </summary>
        void BeginTransaction();
        /// <summary>
        /// 事务提交
        /// </summary>
        void Commit();
        #endregion

        #region 执行
        /// <summary>
        /// 执行-object
        /// </summary>
        object ExecuteScalar();
        /// <summary>
        /// 执行-object
        /// </summary>
        object ExecuteScalar(QueryType qty);
        /// <summary>
        /// 执行-int
        /// </summary>
        int ExecuteNonQuery();
        /// <summary>
        /// 执行-int
        /// </summary>
        int ExecuteNonQuery(QueryType qty);
        /// <summary>
        /// 事务执行
        /// </summary>
        int ExecuteSqlTran(List<TransactionItem> tranList);
        #endregion
    }
    #endregion
}
