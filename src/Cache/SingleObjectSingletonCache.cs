/*
 * Keeps an in-memory list of T that a subclass fills through RetriveAll. The list is loaded on the
 * first GetAll or GetAllWithoutClone while needRefresh is set. Refresh and the BeginRefresh worker
 * both pass the loaded list through the overridable HandleDataLoaded before storing it, so a
 * subclass can filter or reorder it. GetAll hands out copies, made with ICloneable.Clone when T
 * implements it and otherwise with ObjectClone.SerializeClone. GetAllWithoutClone hands out a new
 * list that holds the cached items themselves. Clear empties the list and sets needRefresh again,
 * so the next read reloads.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace EVDANO.Common.Cache
{
    /// <summary>
    /// PCDR缓存基类.
    /// </summary>
    public abstract class SingleObjectSingletonCache<T> where T : class
    {
        /// <summary>
        /// Refresh and the worker replace this list as a whole, while DeleteItem and Clear change
        /// it in place.
        /// </summary>
        private List<T> Cache = new List<T>();

        /// <summary>
        /// Starts true so the first read triggers a load; Refresh sets it false and Clear sets it
        /// true again.
        /// </summary>
        protected bool needRefresh = true;

        protected SingleObjectSingletonCache()
        {
        }

        protected abstract List<T> RetriveAll();

        //刷新方法
        public virtual void Refresh()
        {
            List<T> lstObj = RetriveAll();

            //将检索到的对象加入到缓存中
            this.Cache = HandleDataLoaded(lstObj);

            needRefresh = false;
        }

        //检索到数据后调用这个方法
        public virtual List<T> HandleDataLoaded(List<T> list)
        {
            return list;
        }

        //供其他动作调用，如验证
        public virtual void DeleteItem(T obj)
        {
            lock (this)
            {
                // Removes only the first item that Equals obj; an item that is not in the list is
                // ignored.
                Cache.Remove(obj);
            }
        }

        //清除数据，如果retriveAll不是从数据库检索，而是从文件检索，则可能要使用到这个方法、
        public virtual void Clear()
        {
            if (Cache != null)
            {
                Cache.Clear();
            }

            needRefresh = true;
        }

        //开线程进行刷新数据
        public void BeginRefresh()
        {
            Thread thread = new Thread(new ThreadStart(this.thread));
            thread.Start();
        }

        //线程主体
        private void thread()
        {
            lock (this)
            {
                Cache.Clear();
                // Loading runs inside the lock, so readers wait for the whole RetriveAll call, not
                // just for the swap.
                Cache = HandleDataLoaded(RetriveAll());
            }
        }

        public virtual List<T> GetAll()
        {
            // Readers take the refresh thread's lock, so BeginRefresh never clears the list under
            // them.
            lock (this)
            {
                if (needRefresh)
                {
                    Refresh();
                }

                // The test is on the declared type T, not on each item, whereas CloneSingle tests
                // the runtime instance.
                if (typeof(T).GetInterface(typeof(ICloneable).FullName) != null)
                {
                    List<T> list = new List<T>();

                    foreach (T item in this.Cache)
                    {
                        list.Add((item as ICloneable).Clone() as T);
                    }

                    return list;
                }
                else
                {
                    return ObjectClone.SerializeClone(this.Cache) as List<T>;
                }
            }
        }

        /// <summary>
        /// 返回缓存对象的引用，这个方法返回的数组另作他用或对这个方法返回对象修改，将可能损坏缓存中的数据。
        /// 只能提供只读情况下调用此方法
        /// </summary>
        /// <returns></returns>
        public virtual List<T> GetAllWithoutClone()
        {
            lock (this)
            {
                if (needRefresh)
                {
                    Refresh();
                }
                // Adding or removing entries in the returned list leaves the cache as it is,
                // because the list itself is new.
                return new List<T>(Cache);
            }
        }

        protected T CloneSingle(T source)
        {
            if (source is ICloneable)
            {
                return (source as ICloneable).Clone() as T;
            }

            return ObjectClone.SerializeClone(source) as T;
        }
    }
}
