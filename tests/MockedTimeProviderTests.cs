/*
 * These tests drive MockedTimeProvider by AddTime alone. Each test creates delays, token sources
 * or timers, moves the mocked clock in steps and checks their state after each step, often one
 * millisecond before and exactly at a deadline. The asserts read state right after AddTime
 * returns, so the work triggered by the advance must already be done by then. The only real
 * waiting is a bounded WaitAsync on a completed delay.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.DeviceIntegration.Time.Mock;
using Xunit;

namespace Lantedor.DeviceIntegration.Time.Tests
{
    public class MockedTimeProviderTests
    {
        /// <summary>
        /// A new provider per test, so the mocked clock and its pending work start untouched.
        /// </summary>
        private readonly MockedTimeProvider m_time = new MockedTimeProvider();

        [Fact]
        public void UtcNowMovesOnlyWithAddTime()
        {
            var start = m_time.UtcNow;
            // Real time passes here to show that the wall clock does not move the mocked one.
            Thread.Sleep(20);

            Assert.Equal(start, m_time.UtcNow);

            m_time.AddTime(TimeSpan.FromMinutes(3));

            Assert.Equal(start.AddMinutes(3), m_time.UtcNow);
        }

        [Fact]
        public async Task DelayCompletesWhenAddTimeReachesItsEnd()
        {
            var delay = m_time.Delay(1000);

            // 999 of 1000 ms leaves the delay one millisecond short, so it must still be pending.
            m_time.AddTime(TimeSpan.FromMilliseconds(999));
            Assert.False(delay.IsCompleted);

            m_time.AddTime(TimeSpan.FromMilliseconds(1));
            // The 5 s bound makes a delay that never completes fail with a TimeoutException
            // instead of hanging the run.
            await delay.WaitAsync(TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task DelayIsCanceledByToken()
        {
            var cts = new CancellationTokenSource();
            var delay = m_time.Delay(TimeSpan.FromSeconds(1), cts.Token);

            cts.Cancel();

            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => delay);
            // Advancing past the end of the canceled delay must not throw.
            m_time.AddTime(TimeSpan.FromSeconds(1));
        }

        [Fact]
        public void TimedTokenSourceCancelsAtDeadlinePushedOnByCancelAfter()
        {
            var source = m_time.CreateTimedTokenSource(1000);
            var canceled = m_time.CreateTimedTokenSource(TimeSpan.FromSeconds(1));

            m_time.AddTime(TimeSpan.FromMilliseconds(999));
            // The clock stands at 999 ms. The asserts below require the source to be uncanceled at
            // 1499 and 1999 ms and canceled by 2499 ms, so this CancelAfter(500) does not end it
            // 500 ms after the call.
            source.CancelAfter(500);
            // Cancel takes effect at once, whatever deadline the source had.
            canceled.Cancel();
            m_time.AddTime(TimeSpan.FromMilliseconds(500));

            Assert.True(canceled.IsCancellationRequested);
            Assert.False(source.IsCancellationRequested);

            source.CancelAfter(TimeSpan.FromMilliseconds(500));
            m_time.AddTime(TimeSpan.FromMilliseconds(500));
            Assert.False(source.IsCancellationRequested);

            m_time.AddTime(TimeSpan.FromMilliseconds(500));
            Assert.True(source.IsCancellationRequested);
        }

        [Fact]
        public void TimedTokenSourceRejectsBadCancelAfterAndIsDroppedOnceDisposed()
        {
            var source = m_time.CreateTimedTokenSource(1000);

            // -2 is used because -1 is the infinite timeout in the CancellationTokenSource
            // convention.
            Assert.Throws<ArgumentOutOfRangeException>(() => source.CancelAfter(-2));
            Assert.Throws<ArgumentOutOfRangeException>(() => source.CancelAfter(TimeSpan.FromMilliseconds(-2)));

            source.Dispose();

            Assert.Throws<ObjectDisposedException>(() => source.CancelAfter(1000));
            // Advancing twice past the disposed source's 1000 ms deadline must not throw.
            m_time.AddTime(TimeSpan.FromSeconds(2));
            m_time.AddTime(TimeSpan.FromSeconds(2));
        }

        [Fact]
        public void LinkedTimedTokenSourceCancelsOnLinkedTokenOrDeadline()
        {
            var outer = new CancellationTokenSource();
            var linked = m_time.CreateLinkedTimedTokenSource(outer.Token, 5000);
            // This token's source is never canceled, so only the deadline can end this one.
            var timed = m_time.CreateLinkedTimedTokenSource(new CancellationTokenSource().Token, TimeSpan.FromSeconds(5));

            outer.Cancel();
            // Cancelling the linked token takes effect without any AddTime.
            Assert.True(linked.IsCancellationRequested);
            Assert.False(timed.IsCancellationRequested);

            m_time.AddTime(TimeSpan.FromSeconds(5));
            Assert.True(timed.IsCancellationRequested);
        }

        [Fact]
        public void TimerFiresOnIntervalWhileEnabled()
        {
            var fired = 0;
            var timer = m_time.CreateTimer();
            // A plain increment is enough, because the counter is only read on this thread after
            // AddTime.
            timer.Elapsed += (sender, e) => fired++;
            timer.Interval = 1000;

            // The timer is not started yet, so a full interval passes without an event.
            m_time.AddTime(TimeSpan.FromSeconds(1));
            Assert.Equal(0, fired);

            timer.Start();
            // Interval counting begins at Start: 999 ms later nothing has fired, and at 1000 ms
            // the first event comes.
            m_time.AddTime(TimeSpan.FromMilliseconds(999));
            Assert.Equal(0, fired);
            m_time.AddTime(TimeSpan.FromMilliseconds(1));
            Assert.Equal(1, fired);
            // AutoReset is left at its default, and the timer fires again after a further
            // interval.
            m_time.AddTime(TimeSpan.FromSeconds(1));
            Assert.Equal(2, fired);

            timer.Stop();
            m_time.AddTime(TimeSpan.FromSeconds(1));
            Assert.Equal(2, fired);
        }

        [Fact]
        public void TimerWithoutAutoResetFiresOnceUntilStartedAgainAndNoneAfterClose()
        {
            var once = 0;
            var closed = 0;
            var onceTimer = m_time.CreateTimer();
            var closedTimer = m_time.CreateTimer();
            onceTimer.Elapsed += (sender, e) => once++;
            closedTimer.Elapsed += (sender, e) => closed++;
            onceTimer.AutoReset = false;
            onceTimer.Interval = closedTimer.Interval = 1000;
            onceTimer.Start();
            closedTimer.Start();

            m_time.AddTime(TimeSpan.FromSeconds(1));
            // closedTimer has fired once at 1000 ms; after Close, the next interval must bring no
            // event.
            closedTimer.Close();
            m_time.AddTime(TimeSpan.FromSeconds(1));

            Assert.Equal(1, once);
            Assert.Equal(1, closed);

            // Starting again re-arms the one-shot timer for one more interval.
            onceTimer.Start();
            m_time.AddTime(TimeSpan.FromSeconds(1));
            Assert.Equal(2, once);
        }

        [Fact]
        public void TimerRejectsBadIntervalAndStartAfterDispose()
        {
            var timer = m_time.CreateTimer();
            // One past int.MaxValue as a double. Setting it does not throw, but Start rejects it.
            timer.Interval = int.MaxValue + 1d;
            Assert.Throws<ArgumentException>(() => timer.Start());

            timer.Interval = 1000;
            timer.Start();
            // Setting a zero interval on a running timer throws.
            Assert.Throws<ArgumentException>(() => timer.Interval = 0);

            timer.Dispose();
            Assert.Throws<ObjectDisposedException>(() => timer.Start());
        }
    }
}
