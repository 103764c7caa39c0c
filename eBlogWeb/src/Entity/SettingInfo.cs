using System;
using DBScript;

namespace eBlog.Entity
{
    #region SettingInfo
    /// <summary>
    /// 站点设置
    /// </summary>
    [Serializable]
    public class SettingInfo : DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SettingInfo()
        {
            PrimaryKey = "ID";
        }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 网站主题
        /// </summary>
        public string Theme { get; set; }

        /// <summary>
        /// 手机主题
        /// </summary>
        public string MobileTheme { get; set; }
    }
    #endregion
}
