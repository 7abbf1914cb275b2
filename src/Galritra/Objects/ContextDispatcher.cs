using System;
using System.Threading;

namespace Galritra.Objects
{
    /// <summary>
    /// Runs work through the SynchronizationContext that was current when it was made, so on the
    /// UI thread in the program; where there was none, it runs the work inline.
    /// </summary>
    public class ContextDispatcher
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        /// <summary>Runs the function there and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (context == null)
            {
                return function();
            }
            T result = default(T);
            context.Send(_ => result = function(), null);
            return result;
        }

        /// <summary>Queues the action there, in order, and returns at once.</summary>
        public void BeginInvoke(Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                context.Post(_ => action(), null);
            }
        }
    }
}
