using System;
using DBScript;

namespace eBlog.Entity
{
    #region Terms
    /// <summary>
    /// 分类和标签,Type为1是分类,2是标签
    /// </summary>
    [Serializable]
    public class Terms : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Terms()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int DisplayOrder { get; set; }

        /// <summary>
        /// 文章数
        /// </summary>
        public int? Count { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Createdate { get; set; }
    }
    #endregion
}
