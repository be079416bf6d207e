/*
 * Routes string-tagged notifications from publishers to handlers registered under the same tag,
 * through one shared instance obtained from GetInstance. Handlers are kept in three tables by
 * shape: two object arguments, one, or none, and Register and UnRegister work on the table that
 * matches the delegate type. OnPostEvent serves every table that holds the tag, passing sender and
 * e to two-argument handlers, only sender to one-argument handlers and nothing to the rest.
 * Handlers run on the calling thread, on the thread pool, or queued to the main form's UI thread.
 * Dipsoe empties every table and drops the shared instance, so a later GetInstance builds a fresh,
 * empty bus.
 */
using EmAppBase;
using System;
using System.Collections.Generic;
using System.Threading;

namespace CalveTor.UI.Module.Parameter
{
    public class EventBus
    {
        /// <summary>
        /// Lock object guarding creation of the shared instance; once the instance exists, callers
        /// no longer take it.
        /// </summary>
        private static readonly object objIni = new object();
        static EventBus _eventBus;

        /// <summary>
        /// Double-checked creation: the outer null test skips the lock once the bus exists, and the
        /// inner test stops two threads that both saw null from each building their own bus. After
        /// Dipsoe sets _eventBus back to null, the next call creates a new, empty instance.
        /// </summary>
        public static EventBus GetInstance()
        {
            if (_eventBus == null)
            {
                lock (objIni)
                {
                    if (_eventBus == null)
                        _eventBus = new EventBus();
                }
            }
            return _eventBus;
        }

        /// <summary>
        /// 带参数的
        /// </summary>
        Dictionary<string, List<Action<object, object>>> _cache;

        /// <summary>
        /// 带单个参数的
        /// </summary>
        Dictionary<string, List<Action<object>>> _cache1;

        /// <summary>
        /// 无参数的
        /// </summary>
        Dictionary<string, List<Action>> _cache2;

        /// <summary>
        /// Private, so a bus is only obtained through GetInstance; the three tables start empty
        /// rather than null, and the notify and register methods read them without a null check.
        /// </summary>
        EventBus()
        {
            _cache = new Dictionary<string, List<Action<object, object>>>();
            _cache1 = new Dictionary<string, List<Action<object>>>();
            _cache2 = new Dictionary<string, List<Action>>();
        }

        /// <summary>
        /// 发布
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnPostEvent(string tag, EventOn eventOn = EventOn.Sync, object sender = null, object e = null)
        {
            // A null or empty tag throws here, while UnRegister quietly ignores it. In Sync mode
            // the tables are served in order two-argument, one-argument, then no-argument; in
            // Async mode each table holding the tag queues its own work item, so their relative
            // order is not fixed.
            if (string.IsNullOrEmpty(tag)) throw new ArgumentNullException("投递消息时,tag不能为空");
            //触发带参数的
            EventNotify(tag, sender, e, eventOn);
            //触发带单个参数的
            EventNotify(tag, sender, eventOn);
            //触发无参数的
            EventNotify(tag, eventOn);
        }

        #region 发布

        /// <summary>
        /// 通知验证器
        /// </summary>
        private void EventNotify(string tag, EventOn eventOn)
        {
            if (_cache2.ContainsKey(tag))
            {
                // A mode matching none of the three branches calls no handler. In the Sync branch
                // the list is copied before ForEach, because List.ForEach throws if a handler
                // registers or unregisters under this tag while it runs. The handlers then run one
                // after another on the posting thread, and an exception from one skips the rest
                // and reaches the caller of OnPostEvent.
                if (eventOn == EventOn.Async)
                {
                    //异步操作
                    var handlers2 = new List<Action>(_cache2[tag]);
                    ThreadPool.QueueUserWorkItem(a =>
                    {
                        // The handler list is copied when the event is posted, so registrations or
                        // removals made between the post and the run do not change which handlers
                        // are called.
                        handlers2.ForEach(item => item.Invoke());
                    });
                }
                else if (eventOn == EventOn.Sync)
                {
                    //同步操作
                    new List<Action>(_cache2[tag]).ForEach(item => item.Invoke());
                }
                else if (eventOn == EventOn.AsyncMainUi)
                {
                    // The live list is walked without a copy here, but BeginInvoke only queues
                    // each handler on the main form's thread and returns, so the handlers run
                    // later on the UI thread in the order queued. The app service and its MainForm
                    // are looked up again for each handler.
                    _cache2[tag].ForEach(item => ServiceHelper.GetService<IApp>().MainForm.BeginInvoke(item));
                }
            }
        }
        /// <summary>
        /// 通知验证器
        /// </summary>
        private void EventNotify(string tag, object sender, EventOn eventOn)
        {
            if (_cache1.ContainsKey(tag))
            {
                if (eventOn == EventOn.Async)
                {
                    //异步操作
                    var handlers1 = new List<Action<object>>(_cache1[tag]);
                    ThreadPool.QueueUserWorkItem((a) =>
                    {
                        // The list is copied when the event is posted, as in the no-argument case.
                        handlers1.ForEach(item => item.Invoke(sender));
                    });
                }
                else if (eventOn == EventOn.Sync)
                {
                    //同步操作
                    new List<Action<object>>(_cache1[tag]).ForEach(item => item.Invoke(sender));
                }
                else if (eventOn == EventOn.AsyncMainUi)
                {
                    // BeginInvoke passes sender as the single argument when each handler runs on
                    // the UI thread.
                    _cache1[tag].ForEach(item => ServiceHelper.GetService<IApp>().MainForm.BeginInvoke(item, sender));
                }
            }
        }

        /// <summary>
        /// 通知验证器
        /// </summary>
        private void EventNotify(string tag, object sender, object e, EventOn eventOn)
        {
            if (_cache.ContainsKey(tag))
            {
                if (eventOn == EventOn.Async)
                {
                    //异步操作
                    var handlers = new List<Action<object, object>>(_cache[tag]);
                    ThreadPool.QueueUserWorkItem((a) =>
                    {
                        // The list is copied when the event is posted, as in the no-argument case.
                        handlers.ForEach(item => item.Invoke(sender, e));
                    });
                }
                else if (eventOn == EventOn.Sync)
                {
                    //同步操作
                    new List<Action<object, object>>(_cache[tag]).ForEach(item => item.Invoke(sender, e));
                }
                else if (eventOn == EventOn.AsyncMainUi)
                {
                    // sender and e become the two arguments; e never reaches one-argument or
                    // no-argument handlers.
                    _cache[tag].ForEach(item => ServiceHelper.GetService<IApp>().MainForm.BeginInvoke(item, sender, e));
                }
            }
        }
        #endregion

        #region 订阅
        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void Register(string tag, Action action)
        {
            if (string.IsNullOrEmpty(tag)) throw new ArgumentNullException("注册消息时,tag不能为空");
            if (action == null) throw new ArgumentNullException("注册消息时,action不能为空");

            // The list for a tag is created on its first registration.
            if (!_cache2.ContainsKey(tag))
            {
                _cache2.Add(tag, new List<Action>());
            }

            var collection = _cache2[tag];
            // Delegates compare equal when they share target and method, so registering the same
            // method of the same object twice under one tag keeps a single entry, and it is called
            // once per post.
            if (!collection.Contains(action))
            {
                collection.Add(action);
            }
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void Register(string tag, Action<object> action)
        {
            // Same rules as the no-argument Register, applied to the one-argument table.
            if (string.IsNullOrEmpty(tag)) throw new ArgumentNullException("注册消息时,tag不能为空");
            if (action == null) throw new ArgumentNullException("注册消息时,action不能为空");

            if (!_cache1.ContainsKey(tag))
            {
                _cache1.Add(tag, new List<Action<object>>());
            }

            var collection = _cache1[tag];
            if (!collection.Contains(action))
            {
                collection.Add(action);
            }
        }

        /// <summary>
        /// 注册事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void Register(string tag, Action<object, object> action)
        {
            // Same rules as the no-argument Register, applied to the two-argument table.
            if (string.IsNullOrEmpty(tag)) throw new ArgumentNullException("注册消息时,tag不能为空");
            if (action == null) throw new ArgumentNullException("注册消息时,action不能为空");

            if (!_cache.ContainsKey(tag))
            {
                _cache.Add(tag, new List<Action<object, object>>());
            }

            var collection = _cache[tag];
            if (!collection.Contains(action))
            {
                collection.Add(action);
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void UnRegister(string tag, Action<object, object> action)
        {
            // Unlike posting and registering, bad input here returns silently, and removing a
            // handler that was never added does nothing.
            if (string.IsNullOrEmpty(tag)) return;
            if (action == null) return;
            if (!_cache.ContainsKey(tag)) return;

            if (_cache[tag].Contains(action))
            {
                _cache[tag].Remove(action);
                // Dropping the emptied list makes ContainsKey false for the tag again, so a later
                // post skips this table entirely.
                if (_cache[tag].Count == 0)
                {
                    _cache.Remove(tag);
                }
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void UnRegister(string tag, Action<object> action)
        {
            if (string.IsNullOrEmpty(tag)) return;
            if (action == null) return;
            if (!_cache1.ContainsKey(tag)) return;

            if (_cache1[tag].Contains(action))
            {
                _cache1[tag].Remove(action);
                if (_cache1[tag].Count == 0)
                {
                    _cache1.Remove(tag);
                }
            }
        }

        /// <summary>
        /// 移除事件
        /// </summary>
        /// <param name="tag"></param>
        /// <param name="action"></param>
        internal void UnRegister(string tag, Action action)
        {
            if (string.IsNullOrEmpty(tag)) return;
            if (action == null) return;
            if (!_cache2.ContainsKey(tag)) return;

            if (_cache2[tag].Contains(action))
            {
                _cache2[tag].Remove(action);
                if (_cache2[tag].Count == 0)
                {
                    _cache2.Remove(tag);
                }
            }
        }
        #endregion

        /// <summary>
        /// Empties each table, then nulls the three table fields and the shared instance. Any
        /// exception is caught and logged rather than passed to the caller.
        /// </summary>
        internal void Dipsoe()
        {
            try
            {
                if (_cache != null && _cache.Count > 0)
                {
                    foreach (var v1 in _cache.Keys)
                    {

                        List<Action<object, object>> tmp1 = _cache[v1];
                        if (tmp1 != null)
                        {
                            // Each pass removes the item at index 0, since Remove takes the first
                            // equal entry, and i-- brings i back to 0 for the next pass. With
                            // three handlers the loop runs three times, i going 0 to -1 and back
                            // to 0 each time, until Count is 0 and the test fails.
                            for (int i = 0; i < tmp1.Count; i++)
                            {
                                var tttt1 = tmp1[i];
                                tmp1.Remove(tttt1);
                                tttt1 = null;
                                i--;
                            }
                            // TrimExcess then releases the emptied list's spare capacity.
                            tmp1.TrimExcess();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    _cache.Clear();
                }

                // The field is nulled even when the table was already empty and the block above
                // was skipped.
                _cache = null;

                if (_cache1 != null && _cache1.Count > 0)
                {
                    foreach (var v1 in _cache1.Keys)
                    {
                        List<Action<object>> tmp2 = _cache1[v1];
                        if (tmp2 != null)
                        {
                            for (int i = 0; i < tmp2.Count; i++)
                            {
                                var tttt1 = tmp2[i];
                                tmp2.Remove(tttt1);
                                tttt1 = null;
                                i--;
                            }
                            tmp2.TrimExcess();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    _cache1.Clear();
                }

                _cache1 = null;

                if (_cache2 != null && _cache2.Count > 0)
                {
                    foreach (var v1 in _cache2.Keys)
                    {
                        List<Action> tmp3 = _cache2[v1];
                        if (tmp3 != null)
                        {
                            for (int i = 0; i < tmp3.Count; i++)
                            {
                                var tttt1 = tmp3[i];
                                tmp3.Remove(tttt1);
                                tttt1 = null;
                                i--;
                            }
                            tmp3.TrimExcess();
                        }
                        else
                        {
                            continue;
                        }
                    }
                    _cache2.Clear();
                }

                _cache2 = null;

                // Clearing the static field makes the next GetInstance build a new bus with fresh,
                // empty tables.
                _eventBus = null;
            }
            catch (Exception ex)
            {
                // The exception message and stack trace are appended to a fixed prefix and written
                // to the log table.
                Global.LogUtility.LogTableMessage("数据中心：获取模板接口：" + ex.Message + ex.StackTrace);
            }
        }
    }
}
