using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// This interface exposes sleep and delay functionality. When not mocked, all the methods exposed
    /// in this interface are implemented using Task.Delay. When mocked, time will only advance
    /// when manually advancing in time using the AddTime method.
    /// </summary>
    public interface IDelayProvider
    {
        /// <summary>
        /// Delays the given number of milliseconds
        /// without blocking regular execution.
        /// </summary>
        /// <param name="millisecondsDelay">The number of milliseconds to delay.</param>
        /// <returns>A <see cref="Task"/> which is marked as completed when the delay expires.</returns>
        Task Delay(int millisecondsDelay);

        /// <summary>
        /// Delays the given number of milliseconds
        /// without blocking regular execution.
        /// </summary>
        /// <param name="millisecondsDelay">The number of milliseconds to delay.</param>
        /// <param name="cancellationToken">A cancellation token to cancel the task</param>
        /// <returns>A <see cref="Task"/> which is marked as completed when the delay expires.</returns>
        Task Delay(int millisecondsDelay, CancellationToken cancellationToken);

        /// <summary>
        /// Delays the given timespan
        /// without blocking regular execution.
        /// </summary>
        /// <param name="delay">The delay timespan to wait</param>
        /// <returns>A <see cref="Task"/> which is marked as completed when the delay expires.</returns>
        Task Delay(TimeSpan delay);

        /// <summary>
        /// Delays the given timespan
        /// without blocking regular execution.
        /// </summary>
        /// <param name="delay">The delay timespan to wait</param>
        /// <param name="cancellationToken">A cancellation token to cancel the task</param>
        /// <returns>A <see cref="Task"/> which is marked as completed when the delay expires.</returns>
        Task Delay(TimeSpan delay, CancellationToken cancellationToken);
    }
}
