using System;

namespace eBlog.Common
{
    #region TimeParser
    /// <summary>
    /// 时间处理
    /// </summary>
    public class TimeParser
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime GetNowTime()
        {
            return DateTime.Now;
        }
    }
    #endregion
}
