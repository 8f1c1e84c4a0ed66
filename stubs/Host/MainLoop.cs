// Headless host (the phone's stand-in): the main thread. One thread runs queued actions in order,
// with a SynchronizationContext so that awaits in handlers come back to it, and timers post their
// ticks to it, as the platform's UI loop does.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace KransdarTransport.Host
{
    public class MainLoop : IDispatcher, IDispatcherProvider
    {
        readonly BlockingCollection<Action> queue = new();
        readonly Thread thread;

        public MainLoop()
        {
            thread = new Thread(Run) { IsBackground = true, Name = "Main" };
            thread.Start();
        }

        /// <summary>
        /// Exceptions that reached the loop: on a phone each would have stopped the app.
        /// </summary>
        public ConcurrentQueue<Exception> Errors { get; } = new();

        public bool IsDispatchRequired => Thread.CurrentThread != thread;

        public IDispatcher GetForCurrentThread() => this;

        public bool Dispatch(Action action)
        {
            queue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new LoopTimer(this);

        /// <summary>
        /// Runs the function on the main thread and waits for its result, its awaits included; on the
        /// main thread itself it runs at once.
        /// </summary>
        public T Invoke<T>(Func<Task<T>> function)
        {
            if (!IsDispatchRequired)
                return function().GetAwaiter().GetResult();

            var result = new TaskCompletionSource<T>();
            Dispatch(async () =>
            {
                try
                {
                    result.SetResult(await function());
                }
                catch (Exception ex)
                {
                    result.SetException(ex);
                }
            });
            return result.Task.GetAwaiter().GetResult();
        }

        public T Invoke<T>(Func<T> function) => Invoke(() => Task.FromResult(function()));

        public void Invoke(Action action) => Invoke(() => { action(); return true; });

        /// <summary>
        /// Waits until everything queued so far, and what it queued in turn, has run.
        /// </summary>
        public void Settle()
        {
            for (var i = 0; i < 3; i++)
                Invoke(() => true);
        }

        void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new LoopContext(this));
            foreach (var action in queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Errors.Enqueue(ex);
                    Console.Error.WriteLine(ex);
                }
            }
        }

        class LoopContext : SynchronizationContext
        {
            readonly MainLoop loop;

            public LoopContext(MainLoop loop)
            {
                this.loop = loop;
            }

            public override void Post(SendOrPostCallback d, object state) => loop.Dispatch(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (loop.IsDispatchRequired)
                    loop.Invoke(() => d(state));
                else
                    d(state);
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        class LoopTimer : IDispatcherTimer
        {
            readonly MainLoop loop;
            Timer timer;

            public LoopTimer(MainLoop loop)
            {
                this.loop = loop;
            }

            public TimeSpan Interval { get; set; }
            public bool IsRepeating { get; set; } = true;
            public bool IsRunning => timer != null;

            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                timer = new Timer(_ => loop.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }

            void OnTick()
            {
                if (!IsRunning)
                    return;
                if (!IsRepeating)
                    Stop();
                Tick?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
