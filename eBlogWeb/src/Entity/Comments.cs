using System;
using DBScript;

namespace eBlog.Entity
{
    #region Comments
    /// <summary>
    /// 评论
    /// </summary>
    [Serializable]
    public class Comments : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Comments()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 文章编号
        /// </summary>
        public int TargetID { get; set; }

        /// <summary>
        /// 上级评论
        /// </summary>
        public int ParentID { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 网址
        /// </summary>
        public string SiteUrl { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// IP
        /// </summary>
        public string IP { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Staus { get; set; }
    }
    #endregion
}
