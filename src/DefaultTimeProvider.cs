using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Default Time provider class. Uses DateTime.UtcNow to compute time, and Task.Delay method to compute delays.
    /// </summary>
    public class DefaultTimeProvider : ITimeProvider
    {
        /// <summary>
        /// Gets the current Utc time.
        /// </summary>
        /// <returns>The current time</returns>
        public DateTime UtcNow => DateTime.UtcNow;

        /// <inheritdoc />
        public Task Delay(int millisecondsDelay)
        {
            // Each delay overload forwards to Task.Delay unchanged, so argument checks and
            // cancellation behaviour are those of Task.Delay.
            return Task.Delay(millisecondsDelay);
        }

        /// <inheritdoc />
        public Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            return Task.Delay(millisecondsDelay, cancellationToken);
        }

        /// <inheritdoc />
        public Task Delay(TimeSpan delay)
        {
            return Task.Delay(delay);
        }

        /// <inheritdoc />
        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            return Task.Delay(delay, cancellationToken);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateTimedTokenSource(int millisecondsDelay)
        {
            return new CancellationTokenSourceWrapper(millisecondsDelay);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateTimedTokenSource(TimeSpan delay)
        {
            return new CancellationTokenSourceWrapper(delay);
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateLinkedTimedTokenSource(
            CancellationToken linkedToken,
            int millisecondsDelay)
        {
            // If the incoming token can never be canceled, simply returns a timed cts.
            if (!linkedToken.CanBeCanceled)
                return new CancellationTokenSourceWrapper(millisecondsDelay);
            
            // The milliseconds are turned into a TimeSpan so both overloads share one linked
            // implementation, for example 1500 becomes 00:00:01.5.
            return new LinkedTimedTokenSource(linkedToken, TimeSpan.FromMilliseconds(millisecondsDelay));
        }

        /// <inheritdoc />
        public ICancellationTokenSource CreateLinkedTimedTokenSource(CancellationToken linkedToken, TimeSpan delay)
        {
            // If the incoming token can never be canceled, simply returns a timed cts.
            if (!linkedToken.CanBeCanceled)
                return new CancellationTokenSourceWrapper(delay);

            // Only reached when the incoming token can be canceled, so both sources are created
            // only where the link can matter.
            return new LinkedTimedTokenSource(linkedToken, delay);
        }

        /// <inheritdoc />
        public ITimer CreateTimer() => new TimerWrapper();
    }
}
