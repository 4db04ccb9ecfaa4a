using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace VelroTo
{
    /// <summary>
    /// Runs actions one at a time on one dedicated STA thread, for device libraries that must always be called from the same thread.
    /// Execute waits for the action and rethrows what it threw.
    /// </summary>
    public class WinformsThread
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        public WinformsThread()
        {
            _thread = new Thread(() => { foreach (Action action in _queue.GetConsumingEnumerable()) action(); });
            _thread.SetApartmentState(ApartmentState.STA);
            _thread.IsBackground = true;
            _thread.Start();
        }

        public void Execute(Action action)
        {
            if (Thread.CurrentThread == _thread)
            {
                action();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() =>
                {
                    try { action(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
