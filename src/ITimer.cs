using System;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Generates an event after a set interval. This interface wraps the
    /// methods exposed by System.Timers.Timer and allows to mock them
    /// for test purpose.
    /// </summary>
    /// <seealso cref="T:System.IDisposable" />
    public interface ITimer : IDisposable
    {
        /// <summary>
        /// Gets or sets a value indicating whether the timer should raise the Elapsed event
        /// only once (false) or repeatedly (true).
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the <see cref="T:System.Timers.Timer" /> raises the
        /// <see cref="E:System.Timers.Timer.Elapsed" /> event each time the interval
        /// elapses; <see langword="false" /> if it raises the
        /// <see cref="E:System.Timers.Timer.Elapsed" /> event only once, after the first
        /// time the interval elapses. The default is <see langword="true" />
        /// </returns>
        bool AutoReset { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the timer is enabled.
        /// </summary>
        /// <returns>
        /// <see langword="true" /> if the <see cref="T:System.Timers.Timer" /> should raise the
        /// <see cref="E:System.Timers.Timer.Elapsed" /> event; otherwise, <see langword="false" />.
        /// The default is <see langword="false" />.
        /// </returns>
        /// <exception cref="T:System.ObjectDisposedException">The timer has already been disposed.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// The Interval property was set to a value greater than
        /// System.Int32.MaxValue before the timer was enabled.
        /// </exception>
        bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates how often the <see cref="E:System.Timers.Timer.Elapsed" />
        /// event occurs.
        /// </summary>
        /// <returns>
        /// The time, in milliseconds, between successive <see cref="E:System.Timers.Timer.Elapsed" />
        /// events raised by this <see cref="T:System.Timers.Timer" />, the default is 100 milliseconds.
        /// </returns>
        /// <exception cref="T:System.ArgumentException">
        /// The interval is less than or equal to zero or
        /// greater than Int32.MaxValue. This exception can be thrown when setting
        /// the <see langword="Enabled" /> property to <see langword="true" />.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">The timer has already been disposed.</exception>
        /// <exception cref="T:System.ArgumentException">
        /// The interval is less than or equal to zero or
        /// greater than Int32.MaxValue.
        /// </exception>
        double Interval { get; set; }

        /// <summary>Occurs when the interval elapses.</summary>
        event EventHandler<ElapsedEventArgs> Elapsed;

        /// <summary>Releases the resources used by the <see cref="T:System.Timers.Timer" />.</summary>
        void Close();

        /// <summary>
        /// Enables the timer and have it raise the
        /// <see cref="Elapsed" /> event after
        /// the configured <see cref="P:System.Timers.Timer.Interval" />.
        /// </summary>
        /// <exception cref="T:System.ArgumentException">
        /// The timer is enabled and the <see cref="P:System.Timers.Timer.Interval" />
        /// property value is less than or equal to zero or greater than Int32.MaxValue.
        /// </exception>
        /// <exception cref="T:System.ObjectDisposedException">The timer has already been disposed.</exception>
        void Start();

        /// <summary>
        /// Disables raising the  <see cref="Elapsed" />
        /// event after the configured <see cref="P:System.Timers.Timer.Interval" />.
        /// </summary>
        void Stop();
    }
}
