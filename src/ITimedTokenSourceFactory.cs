using System;
using System.Threading;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// This interface exposes the ITimedTokenSource functionality. When not mocked, the methods exposed in
    /// this interface are implemented using System.Threading.CancellationTokenSource. When mocked, the methods
    /// will use mocked cancellation token source objects. In this case, time will only advance when manually
    /// advancing in time using the AddTime method.
    /// </summary>
    public interface ITimedTokenSourceFactory
    {
        /// <summary>
        /// Create a cancellation token source that has a built-in delay to cancel the token automatically
        /// without specifying additionnal cancellation tokens.
        /// </summary>
        /// <param name="millisecondsDelay">The number of milliseconds to delay the token cancellation.</param>
        /// <returns>A new cancellation token source which will cancel the token after the specified delay.</returns>
        ICancellationTokenSource CreateTimedTokenSource(int millisecondsDelay);

        /// <summary>
        /// Create a cancellation token source that has a built-in delay to cancel the token automatically
        /// withtout specifying additionnal cancellation tokens.
        /// </summary>
        /// <param name="delay">The timespan to delay the token cancellation.</param>
        /// <returns>A new cancellation token source which will cancel the token after the specified delay.</returns>
        ICancellationTokenSource CreateTimedTokenSource(TimeSpan delay);

        /// <summary>
        /// Creates a new timed token source that will cancel automically after a delay, but is linked and can also be
        /// cancelled from a given input cancellation token externally.
        /// </summary>
        /// <param name="linkedToken">Another cancellation token linked to this cancellation token source.</param>
        /// <param name="millisecondsDelay">The number of milliseconds to delay the token cancellation.</param>
        /// <returns>A new cancellation token source which will cancel the token after the specified delay.</returns>
        ICancellationTokenSource CreateLinkedTimedTokenSource(CancellationToken linkedToken, int millisecondsDelay);

        /// <summary>
        /// Creates a new timed token source that will cancel automically after a delay, but is linked and can also be
        /// cancelled from a given input cancellation token externally.
        /// </summary>
        /// <param name="linkedToken">Another cancellation token linked to this cancellation token source.</param>
        /// <param name="delay">The timespan to delay the token cancellation.</param>
        /// <returns>A new cancellation token source which will cancel the token after the specified delay.</returns>
        ICancellationTokenSource CreateLinkedTimedTokenSource(CancellationToken linkedToken, TimeSpan delay);
    }
}
