// Stands in for Android's main looper: one thread with a SynchronizationContext that runs what is posted to
// it one item at a time, in order, so the app's UI work and the code after its awaits run there.
using System.Collections.Concurrent;
using System.Threading;

namespace Quaterix.Host
{
    class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Thread thread;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == thread;

        public override void Post(SendOrPostCallback callback, object state) => queue.Add((callback, state));

        public override SynchronizationContext CreateCopy() => this;

        // As on Android, an exception that escapes a posted item ends the app.
        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in queue.GetConsumingEnumerable())
                callback(state);
        }
    }
}
