using System;

namespace DBScript
{
    /// <summary>
    /// 忽略属性与表对应
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ExcludeAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ExcludeAttribute() { }
    }
}
