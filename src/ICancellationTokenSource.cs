using System;
using System.Threading;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Represents a simple cancellation token source, a simplified version of <see cref="CancellationTokenSource"/>.
    /// </summary>
    public interface ICancellationTokenSource : IDisposable
    {
        /// <summary>
        /// Returns whether Cancel has been called on this instance.
        /// </summary>
        bool IsCancellationRequested { get; }

        /// <summary>
        /// Gets the <see cref="CancellationToken"/> associated with this instance.
        /// </summary>
        CancellationToken Token { get; }

        /// <summary>
        /// Signal cancellation to the <see cref="CancellationToken"/>.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Signal cancellation to the <see cref="CancellationToken"/>.
        /// </summary>
        /// <param name="throwOnFirstException">Whether to throw an exception immediately in the case where cancellation is requested.</param>
        void Cancel(bool throwOnFirstException);

        /// <summary>
        /// Schedules a cancel operation using a cancellation token with timeout to this CancellationTokenSource.
        /// </summary>
        /// <param name="millisecondsDelay">The time span to wait before canceling this CancellationTokenSource.</param>
        void CancelAfter(int millisecondsDelay);

        /// <summary>
        /// Schedules a cancel operation using a cancellation token with timeout to this CancellationTokenSource.
        /// </summary>
        /// <param name="delay">The time span to wait before canceling this CancellationTokenSource.</param>
        void CancelAfter(TimeSpan delay);
    }
}
