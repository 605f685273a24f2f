/*
 * A shared string-keyed event bus with three independent tables, one per listener arity: no
 * argument, one object, or two objects. On creates the event for a key on its first subscription,
 * Emit invokes it with the matching number of arguments, and Off removes a listener; Emit and Off
 * only log a warning when the key is absent from that table. Because the tables are separate, a
 * key registered with On(key, UnityAction<object>) is reached only by Emit(key, param). Remove and
 * ClearAll drop whole events along with their listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TelbeNex
{
    public class MessageCenter : SolrotixUtils.Singleton<MessageCenter>
    {
        public class CommonEvent0 : UnityEvent
        {
        }
        
        public class CommonEvent1 : UnityEvent<object>
        {
        }
        public class CommonEvent2 : UnityEvent<object, object>
        {
        }
        
        private Dictionary<string, CommonEvent0> mDicEvents0 = new Dictionary<string, CommonEvent0>();
        private Dictionary<string, CommonEvent1> mDicEvents1 = new Dictionary<string, CommonEvent1>();
        private Dictionary<string, CommonEvent2> mDicEvents2 = new Dictionary<string, CommonEvent2>();


        /// <summary>
        /// Empties all three tables, so any listener registered before this call is lost and must
        /// be registered again.
        /// </summary>
        public void Init()
        {
            ClearAll();
        }

        #region PrivateFunc
        /// <summary>
        /// 通过指定名称获取已经存在的未添加的事件处理
        /// </summary>
        private CommonEvent0 GetAddAction0(string key)
        {
            if (!mDicEvents0.ContainsKey(key))
            {
                mDicEvents0.Add(key, new CommonEvent0());
            }
            return mDicEvents0[key];
        }

        /// <summary>
        /// Same get-or-create as GetAddAction0, for the one-argument table; On relies on it so a
        /// listener can be attached before anything is emitted.
        /// </summary>
        private CommonEvent1 GetAddAction1(string key)
        {
            if (!mDicEvents1.ContainsKey(key))
            {
                mDicEvents1.Add(key, new CommonEvent1());
            }
            return mDicEvents1[key];
        }
        private CommonEvent2 GetAddAction2(string key)
        {
            if (!mDicEvents2.ContainsKey(key))
            {
                mDicEvents2.Add(key, new CommonEvent2());
            }
            return mDicEvents2[key];
        }
        #endregion

        #region PublicFunc
        /// <summary>
        /// A key that was subscribed and later fully unsubscribed stays in the table, so emitting
        /// it invokes an empty event with no warning; only keys never subscribed, or removed by
        /// Remove or ClearAll, log.
        /// </summary>
        public void Emit(string key)
        {
            if (mDicEvents0.ContainsKey(key))
            {
                mDicEvents0[key].Invoke();
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }
        public void Emit(string key, object param)
        {
            if (mDicEvents1.ContainsKey(key))
            {
                mDicEvents1[key].Invoke(param);
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }

        public void Emit(string key, object param0, object param1)
        {
            if (mDicEvents2.ContainsKey(key))
            {
                mDicEvents2[key].Invoke(param0, param1);
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }

        public void On(string key, UnityAction attachEvent)
        {
            GetAddAction0(key).AddListener(attachEvent);
        }

        public void On(string key, UnityAction<object> attachEvent)
        {
            GetAddAction1(key).AddListener(attachEvent);
        }

        public void On(string key, UnityAction<object, object> attachEvent)
        {
            GetAddAction2(key).AddListener(attachEvent);
        }


        /// <summary>
        /// RemoveListener matches by delegate equality, so a method group passed to On and again
        /// here is removed even though each call creates a new delegate.
        /// </summary>
        public void Off(string key, UnityAction attachEvent)
        {
            if (mDicEvents0.ContainsKey(key))
            {
                mDicEvents0[key].RemoveListener(attachEvent);
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }

        public void Off(string key, UnityAction<object> attachEvent)
        {
            if (mDicEvents1.ContainsKey(key))
            {
                mDicEvents1[key].RemoveListener(attachEvent);
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }

        public void Off(string key, UnityAction<object, object> attachEvent)
        {
            if (mDicEvents2.ContainsKey(key))
            {
                mDicEvents2[key].RemoveListener(attachEvent);
            }
            else
            {
                Debug.LogWarning("没有这个定义的事件:" + key);
            }
        }

        /// <summary>
        /// Deletes the key from each table that holds it; a key found in none is ignored without a
        /// warning.
        /// </summary>
        public void Remove(string key)
        {
            if (mDicEvents0.ContainsKey(key))
            {
                mDicEvents0.Remove(key);
            }
            if (mDicEvents1.ContainsKey(key))
            {
                mDicEvents1.Remove(key);
            }
            if (mDicEvents2.ContainsKey(key))
            {
                mDicEvents2.Remove(key);
            }
        }
        public void ClearAll()
        {
            mDicEvents0.Clear();
            mDicEvents1.Clear();
            mDicEvents2.Clear();
        }
        #endregion
    }
}
