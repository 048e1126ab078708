using System.Threading.Tasks;

namespace Skeleton.Mobile.Framework.Tools.Async
{
    public static class TaskExtensions
    {
        /// <summary>
        /// True when the task finished within milliseconds.
        /// </summary>
        public static async Task<bool> AwaitWithTimeout(this Task task, int milliseconds)
        {
            return await Task.WhenAny(task, Task.Delay(milliseconds)) == task;
        }
    }
}
