/*
 * Gives one token that cancels when either an outside token cancels or a fixed delay elapses. It
 * does this by chaining two framework sources: a timed source's token is combined with the outside
 * token in a linked source. Every member except Dispose reads or signals only the linked source,
 * so Cancel here cancels neither the timed source nor the outside token. Dispose releases both
 * sources.
 */
using System;
using System.Threading;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Cancellation token wrapper that has a built-in delay, but can also be cancelled from an external
    /// cancellation token.
    /// </summary>
    internal sealed class LinkedTimedTokenSource : ICancellationTokenSource
    {
        private readonly CancellationTokenSource m_timedCts;
        private readonly CancellationTokenSource m_linkedCts;

        /// <inheritdoc />
        public LinkedTimedTokenSource(CancellationToken linkedToken, TimeSpan delay)
        {
            m_timedCts = new CancellationTokenSource(delay);
            // Whichever of linkedToken or the timed token cancels first cancels this source. For
            // example, with a 5 s delay and an outside token that never fires, Token cancels 5 s
            // after construction.
            m_linkedCts = CancellationTokenSource.CreateLinkedTokenSource(linkedToken, m_timedCts.Token);
        }

        /// <inheritdoc />
        public bool IsCancellationRequested => m_linkedCts.IsCancellationRequested;

        /// <inheritdoc />
        public CancellationToken Token => m_linkedCts.Token;

        /// <inheritdoc />
        public void Cancel()
        {
            m_linkedCts.Cancel();
        }

        /// <inheritdoc />
        public void Cancel(bool throwOnFirstException)
        {
            m_linkedCts.Cancel(throwOnFirstException);
        }

        /// <inheritdoc />
        public void CancelAfter(int millisecondsDelay)
        {
            // This schedules the linked source's own timer, while the timed source's original
            // deadline still applies, so the earlier of the two cancels the token.
            m_linkedCts.CancelAfter(millisecondsDelay);
        }

        /// <inheritdoc />
        public void CancelAfter(TimeSpan delay)
        {
            m_linkedCts.CancelAfter(delay);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            m_timedCts.Dispose();
            m_linkedCts.Dispose();
        }
    }
}
