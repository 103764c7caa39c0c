/*
 * Appends timestamped lines to a log file, creating its directory and a header line the first time
 * the file is written.
 */
using System;
using System.IO;

namespace DBScript.Utils
{
    public class LibHelper
    {
        /// <summary>
        /// One lock shared by all callers, so concurrent writes within the process neither
        /// interleave nor race on creating the file.
        /// </summary>
        private static object lockobj = new Object();

        /// <summary>
        /// 写日志方法
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="content">文件内容</param>
        public static void WriteLog(String fileName, String content)
        {
            String filePath = DirectoryHelper.GetMapPath(fileName);
            String fileDir = DirectoryHelper.GetFilePath(filePath);
            lock (lockobj)
            {
                if (!DirectoryHelper.Exits(fileDir))
                {
                    DirectoryHelper.CreateDirectory(fileDir);
                }
                try
                {
                    // A new file first gets a start marker with the current time, then the entry
                    // is appended below it.
                    if (!File.Exists(filePath))
                    {
                        using (StreamWriter swFirst = File.CreateText(filePath))
                        {
                            swFirst.WriteLine("---日志开始---" + DateTime.Now.ToString());
                            swFirst.Flush();
                        }
                    }

                    // Each entry is written as "--", the time, "---", then the content; any
                    // exception in this block is discarded.
                    using (StreamWriter sw = File.AppendText(filePath))
                    {
                        sw.WriteLine("--" + DateTime.Now.ToString() + "---" + content);
                        sw.Flush();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
