/*
 * Holds the settings DBScriptSectionHandler reads from configuration: a debug flag, the log folder
 * path and the named database entries.
 */
using System.Collections.Generic;

namespace DBScript
{
    public class DBScriptConfig
    {
        private bool _isDebug;

        public DBScriptConfig()
        { }

        /// <summary>
        /// 是否支持调试，将查询时DBScript执行的记录在log文件夹下
        /// </summary>
        public bool IsDebug
        {
            get { return _isDebug; }
            set { _isDebug = value; }
        }

        /// <summary>
        /// Defaults to the rooted-looking "/Log"; DirectoryHelper.GetMapPath strips a leading "/"
        /// before combining such paths with the application base.
        /// </summary>
        private string _debugFilePath = "/Log";
        /// <summary>
        /// 生成log所在的物理路径
        /// </summary>
        public string DebugFilePath
        {
            get { return _debugFilePath; }
            set { _debugFilePath = value; }
        }

        /// <summary>
        /// Keyed by each entry's name; filled with Dictionary.Add, so two entries with the same
        /// name cannot coexist.
        /// </summary>
        private Dictionary<string, DBConfigNode> _dbConfigs = new Dictionary<string, DBConfigNode>();
        /// <summary>
        /// DBScript配置集
        /// </summary>
        public Dictionary<string, DBConfigNode> DbConfigs
        {
            get { return _dbConfigs; }
            set { _dbConfigs = value; }
        }
    }
}
