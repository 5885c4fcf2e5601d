/*
 * These tests check that TimeProvider forwards to the static TimeProvider.Current. With the
 * default in place, UtcNow follows the system clock. With a mocked provider installed, every
 * delay, token source and timer member follows AddTime, and ResetToDefault brings back a
 * DefaultTimeProvider. Current is static shared state, so each test sets it explicitly and
 * restores the default.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.DeviceIntegration.Time.Mock;
using Xunit;

namespace Lantedor.DeviceIntegration.Time.Tests
{
    /// <summary>
    /// Tests of the ambient provider. They are the only ones that set TimeProvider.Current, and
    /// the tests of one class do not run in parallel.
    /// </summary>
    public class TimeProviderTests
    {
        [Fact]
        public void UtcNowGivesCurrentUtcTime()
        {
            // The reset keeps this test from depending on what an earlier test left in Current.
            TimeProvider.ResetToDefault();
            var before = DateTime.UtcNow;

            Assert.InRange(new TimeProvider().UtcNow, before, DateTime.UtcNow);
        }

        [Fact]
        public async Task MembersForwardToCurrentUntilResetToDefault()
        {
            var mock = new MockedTimeProvider();
            // The instance is built before the mock is installed, yet all its calls below reach
            // the mock, so forwarding happens at each call, not at construction.
            var time = new TimeProvider();
            TimeProvider.Current = mock;
            try
            {
                var outer = new CancellationTokenSource();
                var delays = new[]
                {
                    time.Delay(1000),
                    time.Delay(1000, outer.Token),
                    time.Delay(TimeSpan.FromSeconds(1)),
                    time.Delay(TimeSpan.FromSeconds(1), outer.Token),
                };
                var sources = new[]
                {
                    time.CreateTimedTokenSource(1000),
                    time.CreateTimedTokenSource(TimeSpan.FromSeconds(1)),
                    time.CreateLinkedTimedTokenSource(outer.Token, 1000),
                    time.CreateLinkedTimedTokenSource(outer.Token, TimeSpan.FromSeconds(1)),
                };
                var fired = 0;
                var timer = time.CreateTimer();
                timer.Elapsed += (sender, e) => fired++;
                timer.Interval = 1000;
                timer.Start();

                Assert.Equal(mock.UtcNow, time.UtcNow);
                Assert.DoesNotContain(delays, delay => delay.IsCompleted);
                Assert.DoesNotContain(sources, source => source.IsCancellationRequested);

                // One second reaches every deadline at once: all delays, all sources and the
                // timer's first interval.
                mock.AddTime(TimeSpan.FromSeconds(1));

                Assert.Equal(mock.UtcNow, time.UtcNow);
                await Task.WhenAll(delays).WaitAsync(TimeSpan.FromSeconds(5));
                Assert.All(sources, source => Assert.True(source.IsCancellationRequested));
                Assert.Equal(1, fired);
            }
            finally
            {
                // The finally block restores the default even when an assert fails, so later tests
                // see the real clock.
                TimeProvider.ResetToDefault();
            }

            // IsType requires the exact type, not a derived one.
            Assert.IsType<DefaultTimeProvider>(TimeProvider.Current);
        }
    }
}
