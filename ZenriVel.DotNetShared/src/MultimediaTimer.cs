using System.Diagnostics;
using System.Threading;

namespace System.Timers
{
    public delegate void MultimediaElapsedEventHandler(object sender, MultimediaElapsedEventArgs e);

    public class MultimediaElapsedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// A periodic timer raising Elapsed on its own worker thread every interval. Ticks are
    /// scheduled against a clock, so a late tick is followed by the ones it delayed rather than
    /// drifting; Form1 counts them.
    /// </summary>
    public class MultimediaTimer : IDisposable
    {
        private readonly uint interval;
        private ManualResetEvent stopSignal;

        public MultimediaTimer(uint intervalMilliseconds)
        {
            interval = intervalMilliseconds;
        }

        public event MultimediaElapsedEventHandler Elapsed;

        public void Start()
        {
            if (stopSignal != null)
            {
                return;
            }
            ManualResetEvent stop = stopSignal = new ManualResetEvent(false);
            Thread worker = new Thread(() => Run(stop));
            worker.IsBackground = true;
            worker.Start();
        }

        /// <summary>
        /// Does not wait for the worker: a tick being handled may be waiting on the thread that
        /// stops the timer. Each run has its own stop signal, so a quick Start after Stop is safe.
        /// </summary>
        public void Stop()
        {
            if (stopSignal != null)
            {
                stopSignal.Set();
                stopSignal = null;
            }
        }

        public void Close()
        {
            Stop();
        }

        public void Dispose()
        {
            Stop();
        }

        private void Run(ManualResetEvent stop)
        {
            Stopwatch clock = Stopwatch.StartNew();
            long next = interval;
            while (!stop.WaitOne((int)Math.Max(0, next - clock.ElapsedMilliseconds)))
            {
                next += interval;
                MultimediaElapsedEventHandler handler = Elapsed;
                if (handler != null)
                {
                    handler(this, new MultimediaElapsedEventArgs());
                }
            }
            stop.Close();
        }
    }
}
