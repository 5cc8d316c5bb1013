namespace Utils
{
    using System;
    using System.Threading.Tasks;

    public static class AsyncHelpers
    {
        /// <summary>
        /// Runs the async function on the thread pool and blocks until its result is ready; its
        /// exception is rethrown as it is.
        /// </summary>
        public static T RunSync<T>(Func<Task<T>> task)
        {
            return Task.Run(task).GetAwaiter().GetResult();
        }
    }
}
