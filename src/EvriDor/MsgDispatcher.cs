/*
 * Keeps a process-wide map from message name to callbacks. RegisterLogicMsg appends to that name's
 * list, creating the list on first use, and SendLogicMsg calls the list in registration order with
 * the given arguments.
 */
using System;
using System.Collections.Generic;

namespace EvriDor
{
    public interface IMsgReceiver
    {
    }

    public interface IMsgSender
    {
    }

    /// <summary>
    /// 逻辑消息分发：按消息名注册回调
    /// </summary>
    public static class MsgDispatcher
    {
        private static Dictionary<string, List<Action<object[]>>> msgCallbacks = new Dictionary<string, List<Action<object[]>>>();

        public static void RegisterLogicMsg(IMsgReceiver receiver, string msgName, Action<object[]> callback)
        {
            if (!msgCallbacks.ContainsKey(msgName))
            {
                msgCallbacks[msgName] = new List<Action<object[]>>();
            }
            // Registering the same callback twice adds it twice, so it then runs twice per send.
            msgCallbacks[msgName].Add(callback);
        }

        public static void SendLogicMsg(IMsgSender sender, string msgName, params object[] args)
        {
            List<Action<object[]>> callbacks;
            if (msgCallbacks.TryGetValue(msgName, out callbacks))
            {
                // Iterating a copy lets a callback register more callbacks for this name mid-send;
                // those run only on later sends.
                foreach (Action<object[]> callback in callbacks.ToArray())
                {
                    callback(args);
                }
            }
        }
    }
}
