/*
 * Reads and updates the site settings record through the default DBScript provider.
 */
using DBScript;
using eBlog.Entity;

namespace eBlog.Service
{
    #region SettingService
    /// <summary>
    /// 站点设置服务
    /// </summary>
    public class SettingService
    {
        /// <summary>
        /// 取站点设置(编号为1的设置)
        /// </summary>
        public static SettingInfo GetSetting()
        {
            // The settings are kept as the record with key 1, read from the database on each call.
            return DBFactory.GetDbProvider().GetModel<SettingInfo>(1);
        }
        /// <summary>
        /// 修改站点设置
        /// </summary>
        public static bool UpdateSetting(int id, SettingInfo setting)
        {
            // The id argument replaces whatever ID the object carried, so it decides which record
            // Update writes.
            setting.ID = id;
            return DBFactory.GetDbProvider().Update(setting);
        }
    }
    #endregion
}
