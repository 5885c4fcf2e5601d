using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Lantedor.DeviceIntegration.Time.Mock
{
    /// <summary>
    /// Mock timer provider. Allows to manually move forward in time to trigger timeout events and delays.
    /// </summary>
    public class MockedTimeProvider : ITimeProvider
    {
        /// <summary>
        /// Every mocked delay, token source and timer created here is held and updated only through
        /// AddTime. Nothing is thread-safe, so calls must not overlap.
        /// </summary>
        private readonly List<IMockedTimeEntity> m_mockedEntities = new List<IMockedTimeEntity>();

        /// <summary>
        /// Create a new instance of the MockedTimeProvider class.
        /// </summary>
        public MockedTimeProvider()
        {
            // Starts from the real clock once; afterwards time moves only through AddTime.
            UtcNow = DateTime.UtcNow;
        }

        /// <summary>
        /// Gets current DateTime value. Can be advanced using the AddTime method.
        /// </summary>
        /// <value>
        /// Time fetched by the time provider.
        /// </value>
        public DateTime UtcNow { get; private set; }

        /// <summary>
        /// Add some time to the current time value.
        /// </summary>
        /// <param name="timeToAdd">The timespan to add to the current time value.</param>
        public void AddTime(TimeSpan timeToAdd)
        {
            // The clock moves before entities are notified, so handlers that read UtcNow see the
            // new time.
            UtcNow = UtcNow.Add(timeToAdd);

            // We iterate in a reversed way so that if a time entity needs to be
            // removed from the list, it can be by index lookup.
            for (int i = m_mockedEntities.Count - 1; i >= 0; i--)
            {
                IMockedTimeEntity entity = m_mockedEntities[i];
                // All elapsed work happens in one step per call. For example, a 1 s repeating
                // timer and an AddTime of 3 s fire only once.
                entity.UpdateCurrentTime(UtcNow);
                if (!entity.IsDone) 
                    continue;

                // Finished entities are disposed here. A mocked token source is finished only once
                // its user has disposed it, so its token can still be read after it cancels.
                entity.Dispose();
                m_mockedEntities.RemoveAt(i);
            }
        }

        /// <inheritdoc />
        /// <remarks>Time will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public Task Delay(int millisecondsDelay)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), CancellationToken.None);
        }

        /// <inheritdoc />
        /// <remarks>Time will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public Task Delay(int millisecondsDelay, CancellationToken cancellationToken)
        {
            return Delay(TimeSpan.FromMilliseconds(millisecondsDelay), cancellationToken);
        }

        /// <inheritdoc />
        /// <remarks>Time will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public Task Delay(TimeSpan delay)
        {
            return Delay(delay, CancellationToken.None);
        }

        /// <inheritdoc />
        /// <remarks>Time will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public Task Delay(TimeSpan delay, CancellationToken cancellationToken)
        {
            // The end time is fixed now, from the mocked clock; an infinite delay never ends.
            var timeToWait = delay == Timeout.InfiniteTimeSpan ? DateTime.MaxValue : UtcNow.Add(delay);
            var mockedDelay = new MockedDelay(timeToWait);
            m_mockedEntities.Add(mockedDelay);
            // A zero or negative delay completes at once; any other completes only after AddTime
            // reaches the end time or the token cancels.
            mockedDelay.UpdateCurrentTime(UtcNow);
            return mockedDelay.DelayAsync(cancellationToken);
        }

        /// <inheritdoc />
        /// <remarks>The time source will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public ICancellationTokenSource CreateTimedTokenSource(int millisecondsDelay)
        {
            // Goes through the linked overload with CancellationToken.None, so the mock has one
            // creation path.
            return CreateLinkedTimedTokenSource(CancellationToken.None, TimeSpan.FromMilliseconds(millisecondsDelay));
        }

        /// <inheritdoc />
        /// <remarks>The time source will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public ICancellationTokenSource CreateTimedTokenSource(TimeSpan delay)
        {
            return CreateLinkedTimedTokenSource(CancellationToken.None, delay);
        }

        /// <inheritdoc />
        /// <remarks>The time source will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public ICancellationTokenSource CreateLinkedTimedTokenSource(
            CancellationToken linkedToken,
            int millisecondsDelay)
        {
            return CreateLinkedTimedTokenSource(linkedToken, TimeSpan.FromMilliseconds(millisecondsDelay));
        }

        /// <inheritdoc />
        /// <remarks>The time source will only progress if the <see cref="AddTime"/> method is called.</remarks>
        public ICancellationTokenSource CreateLinkedTimedTokenSource(CancellationToken linkedToken, TimeSpan delay)
        {
            // The returned source cancels when AddTime reaches its deadline, when Cancel is called
            // or when linkedToken cancels.
            var timeToCancel = UtcNow.Add(delay);
            var mockedCancellationTokenSource = new MockedCancellationTokenSource(timeToCancel, linkedToken);
            m_mockedEntities.Add(mockedCancellationTokenSource);
            return mockedCancellationTokenSource;
        }

        /// <inheritdoc />
        public ITimer CreateTimer()
        {
            // The timer reads UtcNow from this provider, so its interval is measured in mocked
            // time.
            var mockedTimer = new MockedTimer(this);
            // Registered at creation, even while disabled, and removed only after being disposed
            // and a later AddTime.
            m_mockedEntities.Add(mockedTimer);
            return mockedTimer;
        }
    }
}
