/*
 * Inserts a user record through the default DBScript provider and passes back the result of the
 * provider's Add.
 */
using DBScript;
using eBlog.Entity;

namespace eBlog.Service
{
    #region UserService
    /// <summary>
    /// 用户服务
    /// </summary>
    public class UserService
    {
        /// <summary>
        /// 添加用户,返回新编号
        /// </summary>
        public static int AddUser(User user)
        {
            return DBFactory.GetDbProvider().Add(user);
        }
    }
    #endregion
}
