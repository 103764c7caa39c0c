/*
 * Pairs a cached value with an absolute expiry time that StaticHashCache compares against on every
 * read.
 */
using System;

namespace DBScript
{
    public class TimeValue
    {
        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpiredOn;
        /// <summary>
        /// 数据
        /// </summary>
        public object Value;

        public TimeValue(DateTime ExpiredOn, object Value)
        {
            this.ExpiredOn = ExpiredOn;
            this.Value = Value;
        }
        /// <summary>
        /// 获取过期时间
        /// </summary>
        public static DateTime GetExpiredOn()
        {
            // Uses local DateTime.Now, the same clock StaticHashCache compares with, giving a
            // fixed 30-minute lifetime from creation.
            return DateTime.Now.AddMinutes(30);
        }

        public static TimeValue CreateTimeValue(object Value)
        {
            return new TimeValue(GetExpiredOn(), Value);
        }
    }

}
