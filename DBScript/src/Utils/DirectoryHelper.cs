/*
 * Provides static file-system helpers and resolves the application base folder. When
 * HttpContext.Current exists, GetBasePath and GetMapPath resolve against the web application root;
 * otherwise GetBasePath uses the executing assembly's folder and GetMapPath uses the app domain's
 * base directory. Relative settings such as the default "/Log" debug path are made absolute this
 * way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Web;

namespace DBScript.Utils
{
    public class DirectoryHelper
    {
        public static bool Exits(string sPath)
        {
            return Directory.Exists(sPath);
        }
        public static void CreateDirectory(string sPath)
        {
            // Failures are written to the console and swallowed, so callers cannot tell whether
            // the directory now exists.
            try
            {
                if (!Directory.Exists(sPath))
                {
                    Directory.CreateDirectory(sPath);
                }
            }
            catch (Exception error)
            {
                Console.WriteLine(error.Message);
            }
        }

        /// <summary>
        /// 递归删除文件夹目录下的文件,可以删除根目录,删除前请检查文件名
        /// </summary>
        /// <param name="sPath">文件夹全路径</param>
        /// <param name="isDeleteRoot">是否删除根目录</param>
        public static void DeleteDirectory(string sPath, bool isDeleteRoot)
        {
            // Deletion is best effort: each file or subfolder that fails is skipped silently.
            // Subfolders are always deleted themselves (isDeleteRoot true), while the root is
            // deleted only on request.
            string[] files = Directory.GetFiles(sPath);//得到文件
            foreach (string file in files)
            {
                try
                {
                    File.Delete(file);//删除文件
                }
                catch
                {
                    //删除失败
                }
            }
            {
                string[] dirs = Directory.GetDirectories(sPath);//得到文件夹
                foreach (string dir in dirs)
                {
                    try
                    {
                        DeleteDirectory(dir, true);
                    }
                    catch
                    {
                        //删除文件夹失败
                    }
                }

                if (isDeleteRoot)//删除目录
                {
                    // Setting Normal on the directory path clears flags such as read-only before
                    // the delete.
                    FileInfo fileInfo = new FileInfo(sPath);
                    fileInfo.Attributes = FileAttributes.Normal;
                    // Directory.Delete is non-recursive and not caught, so it throws if any
                    // skipped file or folder remains.
                    Directory.Delete(sPath);
                }
            }
        }

        public static string GetFilePath(string fullpath)
        {
            return Path.GetDirectoryName(fullpath);
        }

        public static string GetWebBasePath()
        {
            return HttpContext.Current.Server.MapPath("~");
        }
        public static string GetServiceBasePath()
        {
            string codeBase = Assembly.GetExecutingAssembly().Location;
            // Keeps everything up to and including the last backslash. For example,
            // "C:\app\bin\x.dll" becomes "C:\app\bin\". With no backslash the index is -1 and
            // Remove(0) returns an empty string.
            int index = codeBase.LastIndexOf('\\');
            return codeBase.Remove(index + 1);
        }

        public static string GetBasePath()
        {
            if (HttpContext.Current != null)//web 项目
            {
                return GetWebBasePath();
            }
            else//service 项目
            {
                return GetServiceBasePath();
            }
        }

        public static string GetMapPath(string strPath)
        {
            // A leading "~/" or "/" is stripped because Path.Combine returns a rooted second
            // argument unchanged. For example, "/Log" becomes "Log" and then "<base>\Log".
            if (strPath.StartsWith("~/"))
            {
                strPath = strPath.Substring(2);
            }
            else if (strPath.StartsWith("/"))
            {
                strPath = strPath.Substring(1);
            }
            if (HttpContext.Current != null)//web 项目
            {
                return System.IO.Path.Combine(HttpContext.Current.Server.MapPath("~"), strPath);
            }
            else//service 项目
            {
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strPath);
            }
        }
    }
}
