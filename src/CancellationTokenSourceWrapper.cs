/*
 * Adapts one System.Threading.CancellationTokenSource to ICancellationTokenSource by forwarding
 * every member to it, so code written against the interface gets real wall-clock cancellation.
 * Whichever constructor runs creates the inner source, and the wrapper owns it until Dispose
 * releases it.
 */
using System;
using System.Threading;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Simple wrapper around the System CancellationTokenSource
    /// </summary>
    internal sealed class CancellationTokenSourceWrapper : ICancellationTokenSource
    {
        private readonly CancellationTokenSource m_innerCts;

        /// <inheritdoc />
        public CancellationTokenSourceWrapper()
        {
            m_innerCts = new CancellationTokenSource();
        }

        /// <inheritdoc />
        public CancellationTokenSourceWrapper(int millisecondsDelay)
        {
            // The countdown starts here at construction, not when Token is first read.
            m_innerCts = new CancellationTokenSource(millisecondsDelay);
        }

        /// <inheritdoc />
        public CancellationTokenSourceWrapper(TimeSpan delay)
        {
            m_innerCts = new CancellationTokenSource(delay);
        }

        /// <inheritdoc />
        public bool IsCancellationRequested => m_innerCts.IsCancellationRequested;

        /// <inheritdoc />
        public CancellationToken Token => m_innerCts.Token;

        /// <inheritdoc />
        public void Cancel()
        {
            m_innerCts.Cancel();
        }

        /// <inheritdoc />
        public void Cancel(bool throwOnFirstException)
        {
            m_innerCts.Cancel(throwOnFirstException);
        }

        /// <inheritdoc />
        public void CancelAfter(int millisecondsDelay)
        {
            // CancelAfter reschedules the inner source's single timer, so a later call replaces a
            // pending delay rather than adding to it.
            m_innerCts.CancelAfter(millisecondsDelay);
        }

        /// <inheritdoc />
        public void CancelAfter(TimeSpan delay)
        {
            m_innerCts.CancelAfter(delay);
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // After this, the forwarded members act on a disposed source.
            m_innerCts.Dispose();
        }
    }
}
