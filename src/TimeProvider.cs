using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Static TimeProvider singleton object with default set to the <see cref="DefaultTimeProvider"/>.
    /// This object should be used when trying to fetch any time-related information.
    /// </summary>
    public class TimeProvider : ITimeProvider
    {
        /// <summary>
        /// Gets the current time provider.
        /// </summary>
        public static ITimeProvider Current { get; set; } = new DefaultTimeProvider();

        /// <summary>
        /// Gets the current Utc time.
        /// </summary>
        public DateTime UtcNow => Current.UtcNow;

        /// <summary>
        /// Resets the time provider to the default one
        /// </summary>
        public static void ResetToDefault()
        {
            // Replaces the shared provider for every TimeProvider instance at once, because all
            // members read Current on each call.
            Current = new DefaultTimeProvider();
        }

        /// <inheritdoc />
        public Task Delay(int millisecondsDelay)
        {
            // Current is read on every call, so swapping it changes the behaviour of existing
            // TimeProvider instances too. Objects already created keep the provider that made
            // them.
            return Current.Delay(millisecondsDelay);
        }

        /// <inheritdoc />
        public Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            return Current.Delay(millisecondsDelay, cancellationToken);
        }

        /// <inheritdoc />
        public Task Delay(TimeSpan delay)
        {
            return Current.Delay(delay);
        }

        /// <inheritdoc />
        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Current.Delay(delay, cancellationToken);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateTimedTokenSource(int millisecondsDelay)
        {
            return Current.CreateTimedTokenSource(millisecondsDelay);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateTimedTokenSource(TimeSpan delay)
        {
            return Current.CreateTimedTokenSource(delay);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateLinkedTimedTokenSource(
            CancellationToken linkedToken,
            int millisecondsDelay)
        {
            return Current.CreateLinkedTimedTokenSource(linkedToken, millisecondsDelay);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateLinkedTimedTokenSource(CancellationToken linkedToken, TimeSpan delay)
        {
            return Current.CreateLinkedTimedTokenSource(linkedToken, delay);
        }

        /// <inheritdoc />
        public ITimer CreateTimer() => Current.CreateTimer();
    }
}
