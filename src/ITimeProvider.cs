namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// Time provider, giving the current Utc time, delays, timed cancellation token sources and timers.
    /// When not mocked, it is implemented by <see cref="DefaultTimeProvider"/>. When mocked, time will only
    /// advance when manually advancing in time using the AddTime method of the mocked time provider.
    /// </summary>
    public interface ITimeProvider : IUtcTimeProvider, IDelayProvider, ITimedTokenSourceFactory, ITimerFactory
    {
    }
}
