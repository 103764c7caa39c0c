/*
 * Keeps key/value data in one static Hashtable shared by every instance, so all subclasses see the
 * same pool. Each stored value is wrapped in a TimeValue that expires 30 minutes after it is set.
 * Expiry is checked only when that key is read. Writes and removals lock the pool's SyncRoot;
 * reads do not lock.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace DBScript
{
    /// <summary>
    /// 内存缓存基类
    /// </summary>
    public class StaticHashCache
    {
        protected internal StaticHashCache() { }

        /// <summary>
        /// 哈希缓存池大小 2000
        /// </summary>
        private static int cacheSize = 2000;
        /// <summary>
        /// 哈希缓存池
        /// </summary>
        protected static Hashtable pool = new Hashtable(cacheSize);

        /// <summary>
        /// 通过Key获取数据
        /// </summary>
        public object this[string Key]
        {
            get
            {
                // The cast gives null for a missing key, which is reported as null.
                TimeValue timeValue = (TimeValue)pool[Key];
                if (timeValue == null)
                { return null; }
                if (DateTime.Now > timeValue.ExpiredOn)
                {
                    // Expired entries are dropped on read, so stale items stay in memory until
                    // read, evicted by the size check or cleared.
                    Remove(Key);
                    return null;
                }
                return timeValue.Value;
            }
            set//设置值
            {
                // Storing null removes the key, so a null read cannot tell "missing" apart from
                // "expired".
                if (value == null)
                {
                    Remove(Key);
                    return;
                }
                TimeValue timeValue = TimeValue.CreateTimeValue(value);
                lock (pool.SyncRoot)
                {
                    // There is no per-item eviction: once the count passes 2000, the whole pool is
                    // emptied before the new entry is added. For example, at 2001 entries the next
                    // write leaves one entry.
                    if (pool.Count > cacheSize)
                    {
                        pool.Clear();
                    }
                    pool[Key] = timeValue;
                }
            }
        }

        /// <summary>
        /// 移除Key对应的数据
        /// </summary>
        public void Remove(string Key)
        {
            lock (pool.SyncRoot)
            {
                pool.Remove(Key);
            }
        }

        /// <summary>
        /// 清空缓存池
        /// </summary>
        public void Clear()
        {
            lock (pool.SyncRoot)
            {
                pool.Clear();
            }
        }
    }
}
