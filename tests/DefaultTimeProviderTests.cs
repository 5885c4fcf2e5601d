/*
 * These tests check the real provider against the system clock. UtcNow is bracketed by two
 * DateTime.UtcNow reads, and each delay overload is timed with a Stopwatch. Token sources are
 * observed through their wait handles, and timers through an event counter polled by SpinWait and
 * short sleeps. Expected times are kept short and every wait has a 5000 ms ceiling, so a slow run
 * only takes longer instead of failing.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Lantedor.DeviceIntegration.Time.Tests
{
    /// <summary>
    /// Tests of the real provider. Times are short and waits generous, since machines are noisy.
    /// </summary>
    public class DefaultTimeProviderTests
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so no test shares a
        /// provider with another.
        /// </summary>
        private readonly DefaultTimeProvider m_time = new DefaultTimeProvider();

        [Fact]
        public void UtcNowGivesCurrentUtcTime()
        {
            // Reading the system clock before and after brackets the provider's value; InRange is
            // inclusive, so a value equal to either bound passes.
            var before = DateTime.UtcNow;
            var now = m_time.UtcNow;

            Assert.Equal(DateTimeKind.Utc, now.Kind);
            Assert.InRange(now, before, DateTime.UtcNow);
        }

        [Fact]
        public async Task DelayOverloadsCompleteAfterTheTime()
        {
            // The four overloads cover milliseconds or TimeSpan, with and without a token.
            // CancellationToken.None never cancels, so the token overloads must still wait out the
            // full 50 ms.
            var delays = new Func<Task>[]
            {
                () => m_time.Delay(50),
                () => m_time.Delay(50, CancellationToken.None),
                () => m_time.Delay(TimeSpan.FromMilliseconds(50)),
                () => m_time.Delay(TimeSpan.FromMilliseconds(50), CancellationToken.None),
            };

            foreach (var delay in delays)
            {
                var watch = Stopwatch.StartNew();
                await delay();
                // The bound is 10 ms under the requested 50 to allow for timer granularity. There
                // is no upper bound, since a slow machine only makes a delay longer.
                Assert.True(watch.ElapsedMilliseconds >= 40, $"completed after {watch.ElapsedMilliseconds} ms");
            }
        }

        [Fact]
        public async Task DelayIsCanceledByToken()
        {
            var cts = new CancellationTokenSource();
            // One minute each, so only the token, never the time, can end these delays within the
            // test.
            var byMilliseconds = m_time.Delay(60000, cts.Token);
            var byTimeSpan = m_time.Delay(TimeSpan.FromMinutes(1), cts.Token);

            // The token is canceled after both delays exist, so the test covers cancellation while
            // waiting, not a token already canceled at the call.
            cts.Cancel();

            // ThrowsAnyAsync also accepts derived exceptions such as TaskCanceledException.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => byMilliseconds);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => byTimeSpan);
        }

        [Fact]
        public void TimedTokenSourceCancelsAfterDelayOrOnCancel()
        {
            using (var byMilliseconds = m_time.CreateTimedTokenSource(50))
            using (var byTimeSpan = m_time.CreateTimedTokenSource(TimeSpan.FromMilliseconds(50)))
            using (var canceled = m_time.CreateTimedTokenSource(60000))
            using (var rescheduled = m_time.CreateTimedTokenSource(60000))
            {
                canceled.Cancel();
                // The 60 s deadline is replaced by 50 ms; the 5 s wait below only succeeds if the
                // new deadline takes effect.
                rescheduled.CancelAfter(50);

                Assert.True(canceled.IsCancellationRequested);
                // WaitOne returns true once the token is canceled, or false when its 5000 ms
                // timeout runs out.
                Assert.True(byMilliseconds.Token.WaitHandle.WaitOne(5000));
                Assert.True(byTimeSpan.Token.WaitHandle.WaitOne(5000));
                Assert.True(rescheduled.Token.WaitHandle.WaitOne(5000));
            }
        }

        [Fact]
        public void LinkedTimedTokenSourceCancelsOnDelayOrLinkedToken()
        {
            var outer = new CancellationTokenSource();
            using (var linked = m_time.CreateLinkedTimedTokenSource(outer.Token, 60000))
            using (var timed = m_time.CreateLinkedTimedTokenSource(outer.Token, TimeSpan.FromMilliseconds(50)))
            using (var unlinked = m_time.CreateLinkedTimedTokenSource(CancellationToken.None, 50))
            {
                Assert.True(timed.Token.WaitHandle.WaitOne(5000));
                Assert.True(unlinked.Token.WaitHandle.WaitOne(5000));
                // The two 50 ms sources expiring, one of them linked to the same outer token, must
                // leave the one-minute source untouched.
                Assert.False(linked.IsCancellationRequested);

                outer.Cancel();

                Assert.True(linked.IsCancellationRequested);
            }
        }

        [Fact]
        public void TimerFiresEveryIntervalUntilStopped()
        {
            var fired = 0;
            using (var timer = m_time.CreateTimer())
            {
                timer.Elapsed += (sender, e) => Interlocked.Increment(ref fired);
                timer.Interval = 20;
                timer.Start();

                // Three events prove the timer repeats rather than firing once.
                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref fired) >= 3, 5000));
                timer.Stop();
                // The first sleep lets an event already in flight at Stop land before the count is
                // taken; the next 200 ms, ten intervals, must add none.
                Thread.Sleep(100);
                var afterStop = Volatile.Read(ref fired);
                Thread.Sleep(200);

                Assert.Equal(afterStop, Volatile.Read(ref fired));
            }
        }

        [Fact]
        public void TimerWithoutAutoResetFiresOnce()
        {
            var fired = 0;
            using (var timer = m_time.CreateTimer())
            {
                timer.Elapsed += (sender, e) => Interlocked.Increment(ref fired);
                timer.AutoReset = false;
                timer.Interval = 20;
                timer.Start();

                Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref fired) >= 1, 5000));
                // 200 ms is ten more intervals, enough time for a repeated firing to show up.
                Thread.Sleep(200);

                Assert.Equal(1, Volatile.Read(ref fired));
            }
        }
    }
}
