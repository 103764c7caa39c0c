using System;
using DBScript;

namespace eBlog.Entity
{
    #region Posts
    /// <summary>
    /// 文章
    /// </summary>
    [Serializable]
    public class Posts : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Posts()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 分类编号
        /// </summary>
        public int TypeID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 摘要
        /// </summary>
        public string Summary { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 标签编号,逗号隔开
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// 别名
        /// </summary>
        public string CodeName { get; set; }

        /// <summary>
        /// 评论状态
        /// </summary>
        public int CommentStatus { get; set; }

        /// <summary>
        /// 评论数
        /// </summary>
        public int CommentCount { get; set; }

        /// <summary>
        /// 浏览数
        /// </summary>
        public int ViewCount { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 置顶
        /// </summary>
        public int TopStatus { get; set; }

        /// <summary>
        /// 首页显示
        /// </summary>
        public bool TopShow { get; set; }

        /// <summary>
        /// 推荐
        /// </summary>
        public bool Recommend { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime UpdateDate { get; set; }
    }
    #endregion
}
