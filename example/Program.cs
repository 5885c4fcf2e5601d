using System;
using System.Threading;
using System.Threading.Tasks;
using Lantedor.DeviceIntegration.Time.Mock;

namespace Lantedor.DeviceIntegration.Time.Example
{
    /// <summary>
    /// A caller of the library: the same code runs on the real clock and on a mocked one.
    /// </summary>
    public static class Program
    {
        public static async Task Main()
        {
            var time = new TimeProvider();

            // The real provider: the clock, a short delay and a timer that fires a few times.
            Console.WriteLine($"real: now {time.UtcNow:O}");
            await time.Delay(100);
            Console.WriteLine($"real: after a 100 ms delay {time.UtcNow:O}");
            var ticks = 0;
            using (var timer = time.CreateTimer())
            {
                timer.Elapsed += (sender, e) => Console.WriteLine($"real: timer elapsed #{Interlocked.Increment(ref ticks)}");
                timer.Interval = 100;
                timer.Start();
                await time.Delay(350);
                timer.Stop();
            }

            // The mocked provider: nothing moves until AddTime.
            var mock = new MockedTimeProvider();
            TimeProvider.Current = mock;
            var delay = time.Delay(TimeSpan.FromSeconds(2));
            var source = time.CreateTimedTokenSource(TimeSpan.FromSeconds(3));
            var mockedTimer = time.CreateTimer();
            mockedTimer.Elapsed += (sender, e) => Console.WriteLine($"mock: timer elapsed at {e.SignalTime:O}");
            mockedTimer.Interval = 1000;
            mockedTimer.Start();

            for (var second = 1; second <= 3; second++)
            {
                mock.AddTime(TimeSpan.FromSeconds(1));
                Console.WriteLine(
                    $"mock: {time.UtcNow:O} delay completed {delay.IsCompleted}, token canceled {source.IsCancellationRequested}");
            }

            mockedTimer.Dispose();
            TimeProvider.ResetToDefault();
        }
    }
}
