using System.Timers;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// This interface represents a Timer factory. When not mocked, this factory will
    /// provide timer that are implemented using standard <see cref="System.Timers.Timer"/> methods.
    /// When mocked, the timer properties (Interval, AutoReset and Enable) will have to be manually
    /// updated by calling the AddTime Method of the MockedTimeProvider.
    /// </summary>
    public interface ITimerFactory
    {
        /// <summary>
        /// Create a <see cref="ITimer"/> interface that will raise an Elapsed event after the
        /// specified interval time has elapsed.
        /// </summary>
        /// <returns>A timer that will raise an Elapsed event after the specified interval.</returns>
        ITimer CreateTimer();
    }
}
