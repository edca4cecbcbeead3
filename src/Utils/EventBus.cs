/*
 * For each name, handlers are combined into one multicast delegate under a lock. Publish takes
 * that delegate and invokes it outside the lock, so a handler that subscribes or unsubscribes
 * during the call neither blocks nor changes the current call.
 */
using System;
using System.Collections.Generic;

namespace PRISAVIO.Utils
{
    /// <summary>
    /// 按名称广播，如 "RefreshMeet"，订阅者在发布者的线程上执行
    /// </summary>
    public static class EventBus
    {
        private static readonly Dictionary<string, Action> Handlers = new();

        public static void Subscribe(string name, Action handler)
        {
            lock (Handlers)
            {
                Handlers[name] = Handlers.GetValueOrDefault(name) + handler;
            }
        }

        public static void Unsubscribe(string name, Action handler)
        {
            lock (Handlers)
            {
                // Removing the last handler leaves null, which Publish treats as no subscriber.
                Handlers[name] = Handlers.GetValueOrDefault(name) - handler;
            }
        }

        public static void Publish(string name)
        {
            Action handlers;
            lock (Handlers)
            {
                handlers = Handlers.GetValueOrDefault(name);
            }
            handlers?.Invoke();
        }
    }
}
