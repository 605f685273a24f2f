/*
 * Runs UnityEvents set up in the inspector when a named string message is broadcast. Awake copies
 * msgHandles into a dictionary, and while enabled the component listens on MessageCenter under a
 * key built from EVENT_NAME and eventTag; the static Emit posts a message to every enabled
 * component with that tag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace TelbeNex
{
    public class BhvQuickMsgCenter : MonoBehaviour
    {
        private Dictionary<string, UnityEvent> dicHandles = new Dictionary<string, UnityEvent>();

        private static string EVENT_NAME = "_MonoBehaviourMsg_";

        [Tooltip("事件通知标签,用于区分不同事件的情况")]
        public string eventTag = "";

        [System.Serializable]
        public struct MsgHandle
        {
            public string message;
            public UnityEvent events;
        }

        public MsgHandle[] msgHandles;


        void Awake()
        {
            for (int i = 0; i < msgHandles.Length; i++)
            {
                MsgHandle mh = msgHandles[i];
                // Add throws on a repeated or null message name, which stops the rest of Awake.
                dicHandles.Add(mh.message, mh.events);
            }
        }

        /// <summary>
        /// 用于兼容理论上可以针对一部分对象的需求
        /// </summary>
        public static void Emit(string message, string tag = "")
        {
            // For example Emit("open", "ui") reaches only components whose eventTag is "ui"; a
            // message that has no entry is ignored in OnMessageReceive.
            MessageCenter.Instance.Emit(EVENT_NAME + tag, message);
        }
        void OnEnable()
        {
            MessageCenter.Instance.On(EVENT_NAME + eventTag, OnMessageReceive);
        }

        void OnDisable()
        {
            MessageCenter.Instance.Off(EVENT_NAME + eventTag, OnMessageReceive);
        }

        void OnMessageReceive(object _message)
        {
            string message = (string)_message;
            if (dicHandles.ContainsKey(message))
            {
                dicHandles[message].Invoke();
            }
        }

        void OnDestroy()
        {
            dicHandles.Clear();
        }
    }
}
