using System;

namespace Lantedor.DeviceIntegration.Time
{
    /// <summary>
    /// This interface exposes the current date and time functionality. When not mocked,
    /// it will simply use the DateTime.Utcnow property. When mocked, time will be frozen
    /// until moved forward manually by calling the AddTime method of the mocked time provider.
    /// </summary>
    public interface IUtcTimeProvider
    {
        /// <summary>
        /// Gets the current Utc time.
        /// </summary>
        /// <returns>The current time</returns>
        DateTime UtcNow { get; }
    }
}
