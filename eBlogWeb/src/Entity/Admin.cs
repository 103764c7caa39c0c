using System;
using DBScript;

namespace eBlog.Entity
{
    #region Admin
    /// <summary>
    /// 管理员
    /// </summary>
    [Serializable]
    public class Admin : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Admin()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string PassWord { get; set; }

        /// <summary>
        /// 管理员名称
        /// </summary>
        public string AdminName { get; set; }

        /// <summary>
        /// 角色
        /// </summary>
        [DbColumn("Role_ID")]
        public int RoleID { get; set; }

        /// <summary>
        /// 最后登录IP
        /// </summary>
        public string LastLoginIP { get; set; }

        /// <summary>
        /// 登录次数
        /// </summary>
        public int? LoginCount { get; set; }

        /// <summary>
        /// 最后登录时间
        /// </summary>
        public DateTime LastLoginTime { get; set; }
    }
    #endregion
}
