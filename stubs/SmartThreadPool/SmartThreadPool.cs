// Stand-in for the SmartThreadPool library (Amib.Threading): a small thread pool with work-item groups, written on System.Threading from the add-in's calls (not the real library).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Amib.Threading
{
    public delegate object WorkItemCallback(object state);

    public class STPStartInfo
    {
        public bool StartSuspended { get; set; }
        public int MaxWorkerThreads { get; set; } = 25;
        public int MinWorkerThreads { get; set; }
    }

    public class WIGStartInfo
    {
        public bool StartSuspended { get; set; }
        // When set, an item queued with arguments keeps them as its State (object[]).
        public bool FillStateWithArgs { get; set; }
    }

    public interface IWorkItemResult<TResult>
    {
        object State { get; }
    }

    public interface IWorkItemResult : IWorkItemResult<object> { }

    public interface IWorkItemsGroup
    {
        bool IsIdle { get; }
        void Start();
        IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state);
        IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg);
        void WaitForIdle();
        bool WaitForIdle(int millisecondsTimeout);
        void Cancel();
        void Cancel(bool abortExecution);
    }

    // One queued piece of work; a failing item does not end its worker thread.
    internal class WorkItem : IWorkItemResult
    {
        private readonly Func<object> _work;
        private int _state; // 0 queued, 1 running, 2 canceled

        internal WorkItem(Func<object> work, object state) { _work = work; State = state; }

        public object State { get; private set; }

        public bool Cancel() { return Interlocked.CompareExchange(ref _state, 2, 0) == 0; }

        internal void Execute()
        {
            if (Interlocked.CompareExchange(ref _state, 1, 0) != 0) return;
            try { _work(); }
            catch (ThreadAbortException) { throw; }
            catch (Exception) { }
        }
    }

    public class SmartThreadPool
    {
        private readonly object _lock = new object();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly STPStartInfo _info;
        private const int IdleTimeout = 60000;
        private bool _started;
        private int _threads, _idle;

        public SmartThreadPool() : this(new STPStartInfo()) { }

        public SmartThreadPool(STPStartInfo stpStartInfo)
        {
            _info = stpStartInfo ?? new STPStartInfo();
            if (_info.MaxWorkerThreads < 1) _info.MaxWorkerThreads = 1;
            _started = !_info.StartSuspended;
        }

        public void Start()
        {
            lock (_lock) { _started = true; Wake(); }
        }

        public IWorkItemsGroup CreateWorkItemsGroup(int concurrency, WIGStartInfo wigStartInfo)
        {
            return new WorkItemsGroup(this, concurrency, wigStartInfo ?? new WIGStartInfo());
        }

        internal void Enqueue(Action work)
        {
            lock (_lock) { _queue.Enqueue(work); Wake(); }
        }

        // Called under _lock: wakes idle workers and adds threads up to MaxWorkerThreads.
        private void Wake()
        {
            if (!_started) return;
            Monitor.PulseAll(_lock);
            int wanted = Math.Max(_info.MinWorkerThreads - _threads, _queue.Count - _idle);
            while (_threads < _info.MaxWorkerThreads && wanted-- > 0)
            {
                _threads++;
                new Thread(Worker) { IsBackground = true, Name = "STP worker" }.Start();
            }
        }

        private void Worker()
        {
            while (true)
            {
                Action work;
                lock (_lock)
                {
                    while (!_started || _queue.Count == 0)
                    {
                        _idle++;
                        bool signalled = Monitor.Wait(_lock, IdleTimeout);
                        _idle--;
                        if (!signalled && _queue.Count == 0 && _threads > _info.MinWorkerThreads) break;
                    }
                    if (_queue.Count == 0) { _threads--; return; }
                    work = _queue.Dequeue();
                }
                try { work(); } catch (ThreadAbortException) { Thread.ResetAbort(); }
            }
        }
    }

    // A group hands at most `concurrency` of its items to the pool at a time.
    internal class WorkItemsGroup : IWorkItemsGroup
    {
        private readonly object _lock = new object();
        private readonly Queue<WorkItem> _pending = new Queue<WorkItem>();
        private readonly List<Thread> _runningThreads = new List<Thread>();
        private readonly SmartThreadPool _pool;
        private readonly WIGStartInfo _info;
        private readonly int _concurrency;
        private bool _started;
        private int _running;

        internal WorkItemsGroup(SmartThreadPool pool, int concurrency, WIGStartInfo info)
        {
            _pool = pool;
            _concurrency = Math.Max(1, concurrency);
            _info = info;
            _started = !info.StartSuspended;
        }

        public bool IsIdle { get { lock (_lock) return _pending.Count == 0 && _running == 0; } }

        public void Start() { lock (_lock) { _started = true; Dispatch(); } }

        public IWorkItemResult QueueWorkItem(WorkItemCallback callback, object state) { return Add(() => callback(state), state); }
        public IWorkItemResult QueueWorkItem<T>(Action<T> action, T arg) { return Add(() => { action(arg); return null; }, Args(arg)); }

        private object Args(object arg) { return _info.FillStateWithArgs ? new object[] { arg } : null; }

        private WorkItem Add(Func<object> work, object state)
        {
            var item = new WorkItem(work, state);
            lock (_lock) { _pending.Enqueue(item); Dispatch(); }
            return item;
        }

        // Called under _lock.
        private void Dispatch()
        {
            while (_started && _running < _concurrency && _pending.Count > 0)
            {
                WorkItem item = _pending.Dequeue();
                _running++;
                _pool.Enqueue(() => Run(item));
            }
            if (_pending.Count == 0 && _running == 0) Monitor.PulseAll(_lock);
        }

        private void Run(WorkItem item)
        {
            try { lock (_lock) _runningThreads.Add(Thread.CurrentThread); item.Execute(); }
            finally
            {
                lock (_lock) { _runningThreads.Remove(Thread.CurrentThread); _running--; Dispatch(); }
            }
        }

        public void WaitForIdle() { WaitForIdle(Timeout.Infinite); }

        public bool WaitForIdle(int millisecondsTimeout)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(millisecondsTimeout < 0 ? 0 : millisecondsTimeout);
            lock (_lock)
            {
                while (_pending.Count > 0 || _running > 0)
                {
                    if (millisecondsTimeout < 0) { Monitor.Wait(_lock); continue; }
                    int left = (int)(end - DateTime.UtcNow).TotalMilliseconds;
                    if (left <= 0 || !Monitor.Wait(_lock, left)) return _pending.Count == 0 && _running == 0;
                }
                return true;
            }
        }

        public void Cancel() { Cancel(false); }

        // Drops the queued items; with abortExecution the items already running are aborted too.
        public void Cancel(bool abortExecution)
        {
            lock (_lock)
            {
                foreach (WorkItem item in _pending) item.Cancel();
                _pending.Clear();
                if (abortExecution)
                    foreach (Thread t in _runningThreads.ToArray()) if (t != Thread.CurrentThread) t.Abort();
                Monitor.PulseAll(_lock);
            }
        }
    }
}
