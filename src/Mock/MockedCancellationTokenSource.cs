using System;
using System.Threading;

namespace Lantedor.DeviceIntegration.Time.Mock
{
    /// <summary>
    /// A mock cancellation token source
    /// </summary>
    internal sealed class MockedCancellationTokenSource : ICancellationTokenSource, IMockedTimeEntity
    {
        /// <summary>
        /// The real source behind the token; it cancels only when the mocked time reaches
        /// m_cancellationTime, when Cancel is called or when the linked token cancels, never by
        /// wall-clock time.
        /// </summary>
        private readonly CancellationTokenSource m_innerCts;
        private DateTime m_cancellationTime;
        private bool m_disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="MockedCancellationTokenSource"/> class.
        /// </summary>
        /// <param name="cancellationTime">The time to cancel the token source.</param>
        /// <param name="linkedToken">A cancellation token that also cancels this token source.</param>
        public MockedCancellationTokenSource(DateTime cancellationTime, CancellationToken linkedToken)
        {
            m_cancellationTime = cancellationTime;
            m_innerCts = CancellationTokenSource.CreateLinkedTokenSource(linkedToken);
        }

        /// <inheritdoc />
        public bool IsCancellationRequested => m_innerCts.IsCancellationRequested;

        /// <inheritdoc />
        public CancellationToken Token => m_innerCts.Token;

        /// <inheritdoc />
        public bool IsDone => m_disposed;

        /// <inheritdoc />
        public void UpdateCurrentTime(DateTime currentTime)
        {
            // A source disposed by its user is left alone; IsDone lets the provider drop it.
            if (m_disposed)
                return;

            // Uses >= so that advancing exactly to the deadline cancels. For example, created at T
            // with a 5 s delay, AddTime of 5 s cancels it.
            if (currentTime >= m_cancellationTime)
                m_innerCts.Cancel();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The flag is set because CancelAfter only changes the stored time and would otherwise
            // not notice that the source had been disposed.
            m_disposed = true;
            m_innerCts.Dispose();
        }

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
        /// <exception cref="ObjectDisposedException">The internal CancellationTokenSource has been disposed.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="millisecondsDelay"/> argument is less than -1.
        /// </exception>
        /// <remarks>
        /// If called multiple times, each call will extend the potential cancellation time by the provided delay.
        /// </remarks>
        public void CancelAfter(int millisecondsDelay)
        {
            // Disposal is checked before the argument, so a disposed source reports
            // ObjectDisposedException even when the delay is also invalid.
            if (m_disposed)
                throw new ObjectDisposedException("MockedCancellationTokenSource");

            // Timeout.Infinite is -1, so -1 passes this check. It is then added as -1 ms, not
            // treated as "never".
            if (millisecondsDelay < Timeout.Infinite)
                throw new ArgumentOutOfRangeException(nameof(millisecondsDelay), "Cannot set negative delay");

            // Adds to the existing deadline rather than to the current time. For example, a
            // deadline of T+5 s plus CancelAfter(2000) gives T+7 s.
            m_cancellationTime = m_cancellationTime.Add(TimeSpan.FromMilliseconds(millisecondsDelay));
        }

        /// <inheritdoc />
        /// <exception cref="ObjectDisposedException">The internal CancellationTokenSource has been disposed.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The <paramref name="delay"/> argument is less than -1
        /// or greater than int.MaxValue.
        /// </exception>
        /// <remarks>
        /// If called multiple times, each call will extend the potential cancellation time by the provided delay.
        /// </remarks>
        public void CancelAfter(TimeSpan delay)
        {
            if (m_disposed)
                throw new ObjectDisposedException("MockedCancellationTokenSource");

            // TotalMilliseconds is a double, so fractional values are compared exactly against the
            // -1 and int.MaxValue bounds.
            var millisecondsDelay = delay.TotalMilliseconds;
            if (millisecondsDelay < Timeout.Infinite || millisecondsDelay > int.MaxValue)
                throw new ArgumentOutOfRangeException(nameof(delay), "Invalid delay value.");

            // The full TimeSpan is added, keeping sub-millisecond precision.
            m_cancellationTime = m_cancellationTime.Add(delay);
        }
    }
}
