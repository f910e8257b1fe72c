using System;
using System.Threading.Tasks;

namespace Braletor.Goujianwu.Tools.Threading
{
    public static class TaskCreator
    {
        /// <summary>
        /// Runs the action at once on the calling thread and returns the task it completes through
        /// the given source, typically from a callback. An exception thrown by the action faults
        /// the task.
        /// </summary>
        public static Task<T> Run<T>(Action<TaskCompletionSource<T>> action)
        {
            var source = new TaskCompletionSource<T>();
            try
            {
                action(source);
            }
            catch (Exception e)
            {
                source.TrySetException(e);
            }
            return source.Task;
        }
    }
}
