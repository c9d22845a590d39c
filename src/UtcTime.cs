using System;

namespace SoldeFen.Util
{
    public static class UtcTime
    {
        /// <summary>
        /// The UTC time in whole seconds since 1970.
        /// </summary>
        public static int Now
        {
            get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }
    }
}
