/*
 * Removes an entry from the process-wide ASP.NET runtime cache by key, so the next read of that
 * key must rebuild it.
 */
using System.Web;

namespace eBlog.Cache
{
    #region DataCache
    /// <summary>
    /// 数据缓存
    /// </summary>
    public class DataCache
    {
        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void RemoveCache(string key)
        {
            HttpRuntime.Cache.Remove(key);
        }
    }
    #endregion
}
