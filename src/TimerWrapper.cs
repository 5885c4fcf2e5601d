/*
 * Adapts System.Timers.Timer to ITimer by forwarding properties and Start/Stop. It re-raises the
 * framework Elapsed event with the library's own ElapsedEventArgs, carrying the same SignalTime.
 * The handler is attached once in the constructor and detached in Dispose, but Close leaves it
 * attached.
 */
using System;
using System.Timers;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Simple wrapper around the standard System Timer.
    /// </summary>
    internal sealed class TimerWrapper : ITimer
    {
        private readonly Timer m_timer = new Timer();

        /// <inheritdoc />
        public TimerWrapper()
        {
            m_timer.Elapsed += OnTimerElapsed;
        }

        /// <inheritdoc />
        public event EventHandler<ElapsedEventArgs> Elapsed;

        /// <inheritdoc />
        public bool AutoReset
        {
            get => m_timer.AutoReset;
            set => m_timer.AutoReset = value;
        }

        /// <inheritdoc />
        public bool Enabled
        {
            get => m_timer.Enabled;
            // Setting true with an out-of-range Interval throws from the framework timer, as
            // ITimer documents.
            set => m_timer.Enabled = value;
        }

        /// <inheritdoc />
        public double Interval
        {
            get => m_timer.Interval;
            set => m_timer.Interval = value;
        }

        /// <inheritdoc />
        public void Close()
        {
            m_timer.Close();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            m_timer.Elapsed -= OnTimerElapsed;
            m_timer.Dispose();
        }

        /// <inheritdoc />
        public void Start()
        {
            m_timer.Start();
        }

        /// <inheritdoc />
        public void Stop()
        {
            m_timer.Stop();
        }

        private void OnTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The sender is the wrapper rather than the inner timer, so handlers receive the
            // ITimer they subscribed to. The event is skipped when nothing is subscribed.
            Elapsed?.Invoke(this, new ElapsedEventArgs(e.SignalTime));
        }
    }
}
