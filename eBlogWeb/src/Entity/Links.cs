using System;
using DBScript;

namespace eBlog.Entity
{
    #region Links
    /// <summary>
    /// 友情链接
    /// </summary>
    [Serializable]
    public class Links : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public Links()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string Href { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int Displayorder { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 位置
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// 打开方式
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime Createdate { get; set; }

        /// <summary>
        /// 点击数
        /// </summary>
        public int Hit { get; set; }
    }
    #endregion
}
