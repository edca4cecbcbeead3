/*
 * Works like EventBus but is keyed by message type. Each Action<T> is combined into one delegate
 * per T under a lock, and Publish invokes that delegate outside the lock.
 */
using System;
using System.Collections.Generic;

namespace PRISAVIO.Utils
{
    /// <summary>
    /// 按消息类型广播，订阅者在发布者的线程上执行
    /// </summary>
    public static class SimpleEventBus
    {
        private static readonly Dictionary<Type, Delegate> Handlers = new();

        public static void Subscribe<T>(Action<T> handler)
        {
            lock (Handlers)
            {
                Handlers[typeof(T)] = Delegate.Combine(Handlers.GetValueOrDefault(typeof(T)), handler);
            }
        }

        public static void Unsubscribe<T>(Action<T> handler)
        {
            lock (Handlers)
            {
                Handlers[typeof(T)] = Delegate.Remove(Handlers.GetValueOrDefault(typeof(T)), handler);
            }
        }

        public static void Publish<T>(T message)
        {
            Delegate handlers;
            lock (Handlers)
            {
                // The key is the static type T, so Publish("text") reaches only Action<string>
                // subscribers, never Action<EventMain> ones.
                handlers = Handlers.GetValueOrDefault(typeof(T));
            }
            (handlers as Action<T>)?.Invoke(message);
        }
    }
}
