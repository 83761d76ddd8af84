using System;
using System.Threading;
using System.Threading.Tasks;

namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Starts async work on the default thread-pool scheduler, so its continuations do not need the
    /// caller's synchronization context while the caller blocks on the result.
    /// </summary>
    public static class AsyncUtil
    {
        private static readonly TaskFactory _taskFactory = new TaskFactory(
        CancellationToken.None,
        TaskCreationOptions.None,
        TaskContinuationOptions.None,
        TaskScheduler.Default);

        /// <summary>
        /// <para>
        /// Executes an async Task method which has a void return value synchronously.
        /// </para>
        /// <para>
        /// USAGE: AsyncUtil.RunSync(() => AsyncMethod());
        /// </para>
        /// </summary>
        /// <param name="task">Task method to execute</param>
        public static void RunSync(Func<Task> task)
        => _taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();

        /// <summary>
        /// <para>
        /// Executes an async Task method which has a TResult return type synchronously.
        /// </para>
        /// <para>
        /// USAGE: AsyncUtil.RunSync(() => AsyncMethod());
        /// </para>
        /// </summary>
        /// <typeparam name="TResult">Return Type</typeparam>
        /// <param name="task">Task method to execute</param>
        /// <returns></returns>
        public static TResult RunSync<TResult>(Func<Task<TResult>> task)
        => _taskFactory.StartNew(task).Unwrap().GetAwaiter().GetResult();
    }
}
