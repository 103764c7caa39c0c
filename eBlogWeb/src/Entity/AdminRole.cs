using System;
using DBScript;

namespace eBlog.Entity
{
    #region AdminRole
    /// <summary>
    /// 管理员角色
    /// </summary>
    [Serializable]
    public class AdminRole : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AdminRole()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName { get; set; }
    }
    #endregion
}
