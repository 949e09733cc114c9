// Stands in for Firebase's task extensions (namespace Firebase.Extensions): ContinueWithOnMainThread runs the
// continuation on the engine's main thread, queued to the scheduler that Engine.Run / Engine.Tick drains.
using System;
using System.Threading.Tasks;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.main);
        }

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, UnityEngine.Engine.main);
        }
    }
}
