/*
 * Admin theme page whose Page_Load acts on the Operate query value. save stores the themename
 * value as the site or mobile theme. copy duplicates a theme folder under a numbered name, and
 * delete removes any theme folder except default. Each folder path built from themename is first
 * passed through IsThemeDir, which resolves it and requires it to lie strictly inside the themes
 * folder. CopyDir copies a directory tree recursively and reports failures in a message box.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using eBlog.Core;
using eBlog.Common;
using eBlog.Service;
using eBlog.Entity;
namespace eBlog.Web.Admin
{
    /// <summary>
    /// 主题管理
    /// </summary>
    public class ThemeManage : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Read once when the page object is created, and used by every operation below.
        /// </summary>
        protected string themename = RequestHelper.QueryString("themename", true);
        protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs before any operation, including deletes.
            PageValidate.CheckAdminLogin(this);
            string path = Server.MapPath("../themes/default");
            string[] dirs = System.IO.Directory.GetFileSystemEntries(path);
            string type = RequestHelper.QueryString("type", true);
            string operate = RequestHelper.QueryString("Operate");
            // Operate is compared with the lower-cased enum names, so the accepted values are
            // 'save', 'copy' and 'delete'.
            if (operate == OperateType.Save.ToString().ToLower())
            {
                //编辑网站主题
                SettingInfo setting = SettingService.GetSetting();
                // type=mobile sets the mobile theme; any other or missing type sets the main
                // theme.
                switch (type)
                {
                     case "mobile":
                        setting.MobileTheme = this.themename;
                        break; 
                    default:
                        setting.Theme = this.themename;
                        break;
                }
                SettingService.UpdateSetting(1, setting);
                // Redirecting to the bare page drops the operate query, so a refresh does not save
                // again.
                Response.Redirect("ThemeManage.aspx");
            }
            else if (operate == OperateType.Copy.ToString().ToLower())
            {
                string themedir = Server.MapPath("../themes/" + this.themename);
                // The source name must be non-empty, resolve inside the themes folder and exist
                // before anything is copied.
                if (!string.IsNullOrEmpty(this.themename) && IsThemeDir(themedir) && Directory.Exists(themedir))
                {
                    string newthemedir = string.Empty;
                    int i = 1;
                    // The counter is raised before the first try, so suffixes start at 2: copying
                    // 'blue' gives 'blue-2', or 'blue-3' if 'blue-2' already exists.
                    do
                    {
                        i++;
                        newthemedir = Server.MapPath("../themes/" + this.themename + "-" + i);
                    } while (Directory.Exists(newthemedir));
                    // The new folder is checked again because it is built from the same themename
                    // value.
                    if (!IsThemeDir(newthemedir))
                    {
                        return;
                    }
                    CopyDir(themedir,newthemedir);
                    MessageBox.Show(this, "主题复制成功！");
                }
            }
            else if (operate == OperateType.Delete.ToString().ToLower())
            {
                // The default theme is refused by name before any path is built.
                if(this.themename=="default"){
                    MessageBox.Show(this, "默认主题不能删除！");
                    return;
                }
                string themedir = Server.MapPath("../themes/" + this.themename);
                if (IsThemeDir(themedir) && Directory.Exists(themedir))
                {
                    // Deletes the folder and everything in it.
                    Directory.Delete(themedir,true);
                    MessageBox.Show(this, "删除成功！");
                }
            }
        }
        private bool IsThemeDir(string dir)
        {
            // Root is the resolved themes folder with exactly one trailing separator. A candidate
            // passes only if its resolved path starts with that root, case-insensitively, and is
            // at least as long once trailing separators are trimmed. The themes folder itself,
            // once trimmed, is one character shorter than root and fails. '..' segments are
            // resolved before the comparison.
            string root = Path.GetFullPath(Server.MapPath("../themes")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(dir);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) && full.TrimEnd(Path.DirectorySeparatorChar).Length >= root.Length;
        }
        /// <summary>
        /// Copies srcPath into aimPath, creating missing folders and overwriting existing files of
        /// the same name.
        /// </summary>
        public  void CopyDir(string srcPath, string aimPath)
        {
            try
            {
                // 检查目标目录是否以目录分割字符结束如果不是则添加之
                if (aimPath[aimPath.Length - 1] != System.IO.Path.DirectorySeparatorChar)
                    aimPath += System.IO.Path.DirectorySeparatorChar;
                // 判断目标目录是否存在如果不存在则新建之
                if (!System.IO.Directory.Exists(aimPath))
                    System.IO.Directory.CreateDirectory(aimPath);
                // 得到源目录的文件列表，该里面是包含文件以及目录路径的一个数组
                string[] fileList = System.IO.Directory.GetFileSystemEntries(srcPath);
                //遍历所有的文件和目录
                foreach (string file in fileList)
                {
                    //先当作目录处理如果存在这个目录就递归Copy该目录下面的文件

                    if (System.IO.Directory.Exists(file))
                        CopyDir(file, aimPath + System.IO.Path.GetFileName(file));
                    //否则直接Copy文件
                    else
                        System.IO.File.Copy(file, aimPath + System.IO.Path.GetFileName(file), true);
                }
            }
            catch
            {
                // Each recursive call has its own catch, so a failure inside a subfolder shows
                // this message and the parent loop carries on with the remaining entries.
                MessageBox.Show(this, "无法复制");
            }
        }
    }
}
