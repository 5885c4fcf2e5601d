using System;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Provides data for the <see cref="ITimer.Elapsed" /> event that is raised when the interval for an enabled <see cref="ITimer" /> has elapsed.
    /// </summary>
    public class ElapsedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElapsedEventArgs"/> class.
        /// </summary>
        /// <param name="signalTime">The signal time when the timer elapsed.</param>
        public ElapsedEventArgs(DateTime signalTime)
        {
            // The time comes from the timer that fired; it is not read again here, so handlers see
            // when the timer elapsed rather than when they run.
            SignalTime = signalTime;
        }

        /// <summary>
        /// Gets the SignalTime from when the event notification was sent.
        /// </summary>
        public DateTime SignalTime { get; }
    }
}
