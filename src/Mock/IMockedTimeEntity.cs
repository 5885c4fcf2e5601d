using System;

namespace Lantedor.DeviceIntegration.Time.Mock
{
    /// <summary>
    /// Entity that changes its state based on a time source
    /// </summary>
    internal interface IMockedTimeEntity : IDisposable
    {
        /// <summary>
        /// Whether this entity is completely done, in which case, it should be cleaned up
        /// </summary>
        bool IsDone { get; }

        /// <summary>
        /// Tells this entity that time has moved forward, allowing it to react to such changes
        /// </summary>
        /// <param name="currentTime">The current time</param>
        void UpdateCurrentTime(DateTime currentTime);
    }
}
