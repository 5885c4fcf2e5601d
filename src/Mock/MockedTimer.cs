using System;

namespace Lantedor.DeviceIntegration.Time.Mock
{
    /// <summary>
    /// Timer mock allowing to manually check time progressing.
    /// </summary>
    internal sealed class MockedTimer : ITimer, IMockedTimeEntity
    {
        /// <summary>
        /// The time source used to compute elapse times; this is the provider that created the
        /// timer.
        /// </summary>
        private readonly IUtcTimeProvider m_timeProvider;
        private DateTime m_nextElapseTime;
        private double m_interval;
        private bool m_enabled;
        private bool m_disposed;

        /// <inheritdoc />
        public bool AutoReset { get; set; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="MockedTimer"/> class.
        /// </summary>
        /// <param name="timeProvider">Time provider used to fetch current time.</param>
        public MockedTimer(IUtcTimeProvider timeProvider)
        {
            m_timeProvider = timeProvider;
        }

        /// <inheritdoc />
        public event EventHandler<ElapsedEventArgs> Elapsed;

        /// <inheritdoc />
        public bool IsDone { get; private set; }

        /// <inheritdoc />
        public bool Enabled
        {
            // Starts false; enabling a disabled timer restarts the countdown from the current mocked
            // time, and a timer without AutoReset is disabled once it elapses.
            get 
                => m_enabled;
            set
            {
                if (m_disposed)
                    throw new ObjectDisposedException("MockedTimer");

                // This only checks the upper bound, so enabling with a zero interval is allowed
                // here.
                if (Interval > int.MaxValue)
                {
                    throw new ArgumentException(
                        "The Interval property was set to a value greater than System.Int32.MaxValue before the timer was enabled.");
                }

                if (value && !m_enabled)
                    m_nextElapseTime = m_timeProvider.UtcNow.AddMilliseconds(Interval);

                m_enabled = value;
            }
        }

        /// <inheritdoc />
        public double Interval
        {
            get => m_interval;
            set
            {
                // The range is checked only while the timer is enabled, so an out-of-range value
                // can be stored beforehand.
                if (Enabled && (value <= 0 || value > int.MaxValue))
                    throw new ArgumentException("Invalid interval value.");

                m_interval = value;
                // Setting the interval restarts the countdown from the current mocked time. For
                // example, at T, Interval=100 gives the next elapse at T+100 ms.
                m_nextElapseTime = m_timeProvider.UtcNow.AddMilliseconds(value);
            }
        }

        /// <inheritdoc />
        public void UpdateCurrentTime(DateTime currentTime)
        {
            if (m_disposed) 
                return;

            // The schedule keeps advancing even while disabled, so a disabled timer silently skips
            // elapses.
            if (currentTime >= m_nextElapseTime)
            {
                if (Enabled)
                    Elapsed?.Invoke(this, new ElapsedEventArgs(m_nextElapseTime));

                // The next elapse is counted from the current time, not from the missed slot, and
                // DateTime.MaxValue means it does not fire again until it is started again.
                m_nextElapseTime = AutoReset ? m_timeProvider.UtcNow.AddMilliseconds(Interval) : DateTime.MaxValue;
                m_enabled &= AutoReset;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            if (m_disposed)
                return;

            // After this, Enabled throws and UpdateCurrentTime does nothing.
            m_disposed = true;

            // As soon as this instance is disposed, we mark it as done to get cleaned up
            IsDone = true;
        }

        /// <inheritdoc />
        public void Close()
        {
            Dispose();
        }

        /// <inheritdoc />
        public void Start()
        {
            // Goes through the setter so the disposed and interval checks apply.
            Enabled = true;
        }

        /// <inheritdoc />
        public void Stop()
        {
            Enabled = false;
        }
    }
}
