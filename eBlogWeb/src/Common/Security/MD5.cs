/*
 * Hashes strings with MD5 into lowercase hex and derives the admin cookie check value by hashing a
 * name together with the configured site key.
 */
using System.Text;
using eBlog.Common.Files;

namespace eBlog.Common.Security
{
    #region MD5
    /// <summary>
    /// MD5加密
    /// </summary>
    public class MD5
    {
        /// <summary>
        /// MD5加密,返回32位小写十六进制
        /// </summary>
        public static string Encrypt(string str)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                // The input is hashed as UTF-8, and each of the 16 hash bytes becomes two
                // lowercase hex digits, giving 32 characters.
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(str)))
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
        /// <summary>
        /// Cookie校验值:名称加站点安全码的MD5
        /// </summary>
        public static string FormatCookie(string name)
        {
            return Encrypt(name + ConfigHelper.SiteKey);
        }
    }
    #endregion
}
