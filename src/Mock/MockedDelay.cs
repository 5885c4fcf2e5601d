using System;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.DeviceIntegration.Time.Mock
{
    /// <summary>
    /// A mock time delay
    /// </summary>
    internal sealed class MockedDelay : IMockedTimeEntity
    {
        /// <summary>
        /// Starts at 0 with a maximum of 1, so waiters block until the single Release done in
        /// UpdateCurrentTime.
        /// </summary>
        private readonly SemaphoreSlim m_semaphore;
        private readonly DateTime m_delayEndTime;

        /// <summary>
        /// Initializes a new instance of the <see cref="MockedDelay"/> class.
        /// </summary>
        /// <param name="delayEndTime">The time at which this delay stops</param>
        public MockedDelay(DateTime delayEndTime)
            : this(delayEndTime, new SemaphoreSlim(0, 1))
        {
        }

        internal MockedDelay(DateTime delayEndTime, SemaphoreSlim semaphore)
        {
            m_delayEndTime = delayEndTime;
            m_semaphore = semaphore;
        }

        /// <inheritdoc />
        public bool IsDone { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            m_semaphore.Dispose();
        }

        /// <inheritdoc />
        public void UpdateCurrentTime(DateTime currentTime)
        {
            // IsDone guards against a second Release, which would go past the semaphore's maximum
            // of 1 and throw.
            if (IsDone || currentTime < m_delayEndTime)
                return;

            m_semaphore.Release();
            IsDone = true;
        }

        /// <summary>
        /// Awaits until the delay expires.
        /// </summary>
        /// <param name="ct">A cancellation token to cancel the delay</param>
        public Task DelayAsync(CancellationToken ct)
        {
            // After the delay is done, the semaphore may already be disposed by the provider, so a
            // completed task is returned instead of touching it.
            if (!IsDone)
                return m_semaphore.WaitAsync(ct);

            return Task.CompletedTask;
        }
    }
}
